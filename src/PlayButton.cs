/// <summary>
/// Gaze button that starts playback on the shared player after a dwell.
/// </summary>
public class PlayButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Play();
	}
}
