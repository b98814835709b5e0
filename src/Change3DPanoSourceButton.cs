/// <summary>
/// Gaze button whose dwell response loads a fixed video URL into the player.
/// </summary>
public class Change3DPanoSourceButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Load("http://media.example:8080/demo/box_pana3d.mp4");
	}
}
