namespace Meltazo
{
    /// <summary>
    /// The text of a boolean value, as the profiles store it.
    /// </summary>
    public static class MalString
    {
        public const string StringTrue = "true";
        public const string StringFalse = "false";
    }
}
