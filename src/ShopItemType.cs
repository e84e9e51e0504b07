/// <summary>
/// Four item kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum ShopItemType
{
    Player,
    Weapon,
    PowerUp,
    SpecialBundle
}
