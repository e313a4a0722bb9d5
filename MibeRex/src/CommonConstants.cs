public static class CommonConstants
{
    /// <summary>
    /// What a port open is paid with; any other value (a free open sends 2) costs nothing.
    /// </summary>
    public enum PriceType_e
    {
        PT_GOLD = 0,
        PT_ESSENCE = 1,
    }
}
