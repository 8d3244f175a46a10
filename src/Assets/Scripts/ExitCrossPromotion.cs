// On the exit panel's cross-promotion menu (CrossPromoMenu): the same app slots as the main menu's, refreshed alike.
public class ExitCrossPromotion : StartCrossPromotion {
}
