/// <summary>
/// Gaze button that pauses the shared player once the crosshair dwells on it.
/// </summary>
public class PauseButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Pause();
	}
}
