/// <summary>
/// Gaze button that switches the screen controller to the MovieNormal screen type.
/// </summary>
public class ChangeNormalScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.MovieNormal);
	}
}
