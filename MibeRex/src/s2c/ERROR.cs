// Error codes a reply's err carries, numbered as ErrCode.
namespace s2c
{
    public static class ERROR
    {
        public const int NONE = 0;
        public const int SESSION_EXPIRED = 100;
    }
}
