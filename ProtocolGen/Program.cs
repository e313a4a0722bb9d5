// Runs the editor tool that writes the compiled network serializer, class Protocol, into the
// working folder (Mono saves a dynamic assembly by file name only).
public static class Program
{
    public static void Main(string[] args)
    {
        ProtoBufTypeModelCreator.CreateTypeModelDLL("Protocol", args[0]);
    }
}
