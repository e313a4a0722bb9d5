/// <summary>
/// One entry of a skill_range: a cell (_x, _y), or a direction walked _number steps.
/// </summary>
public class skill_range_cell
{
	public int _x;
	public int _y;
	public int _number;

	public skill_range_cell(int x, int y, int number)
	{
		_x = x;
		_y = y;
		_number = number;
	}
}
