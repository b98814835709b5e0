/// <summary>
/// Gaze button whose dwell response loads a fixed stream URL into the player.
/// </summary>
public class ChangeLRSourceButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Load("http://cdn.example/1470375110.m3u8");
	}
}
