using System.IO;

/// <summary>
/// Saved user data: written to and read from a binary file, stamped when it was last written.
/// </summary>
public interface IFileData
{
    long LastModifiedTime { get; }
    void WriteTo(BinaryWriter writer);
    void ReadFrom(BinaryReader reader);
}
