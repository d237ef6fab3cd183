/// <summary>
/// Values the server uses in account fields, compared as ints with the stored AccountManager values.
/// </summary>
public static class APIConstant
{
    /// <summary>
    /// AccountManager.IsGuestAccount: 1 is a guest account, 0 a registered one.
    /// </summary>
    public enum IsGuestAccountValue
    {
        False = 0,
        True = 1,
    }
}
