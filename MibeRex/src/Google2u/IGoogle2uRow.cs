namespace Google2u
{
	/// <summary>
	/// A spreadsheet row whose cells can be read back as text, by column index or column ID.
	/// </summary>
	public interface IGoogle2uRow
	{
		int Length { get; }
		string this[int i] { get; }
		string GetStringDataByIndex(int index);
		string GetStringData(string colID);
	}
}
