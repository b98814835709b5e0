/// <summary>
/// Gaze button that switches the screen controller to the MovieLeftRight3D screen type.
/// </summary>
public class ChangeLRScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.MovieLeftRight3D);
	}
}
