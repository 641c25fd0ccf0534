/// <summary>
/// The layouts of a popup whose parts move with the player's state; the order after None is the
/// login (4), free life (2) and full life (1) bits plus one, as PopupShopLife.ChangeLayout packs them.
/// </summary>
public enum LayoutType
{
    None,
    Logout_NoFreeLife_NotFullLife,
    Logout_NoFreeLife_FullLife,
    Logout_FreeLife_NotFullLife,
    Logout_FreeLife_FullLife,
    Login_NoFreeLife_NotFullLife,
    Login_NoFreeLife_FullLife,
    Login_FreeLife_NotFullLife,
    Login_FreeLife_FullLife,
}
