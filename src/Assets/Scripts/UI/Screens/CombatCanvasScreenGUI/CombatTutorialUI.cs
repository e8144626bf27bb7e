/// <summary>
/// Screen whose Show and Hide simply run the ScreenGUI base versions.
/// </summary>
public class CombatTutorialUI : ScreenGUI
{
    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
