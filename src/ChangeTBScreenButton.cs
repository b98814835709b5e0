/// <summary>
/// Gaze button that switches the screen controller to the MovieTopDown3D screen type.
/// </summary>
public class ChangeTBScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.MovieTopDown3D);
	}
}
