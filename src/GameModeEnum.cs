/// <summary>
/// Named only by the alias "using AccountTypeEnum = GameModeEnum.AccountType;" (CSCodingGameManager),
/// which nothing uses, so AccountType has no members.
/// </summary>
public static class GameModeEnum
{
    public enum AccountType
    {
    }
}
