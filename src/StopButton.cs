/// <summary>
/// Gaze button that stops the shared player after a dwell.
/// </summary>
public class StopButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Stop();
	}
}
