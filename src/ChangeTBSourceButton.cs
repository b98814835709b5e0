/// <summary>
/// Gaze button whose dwell response loads a fixed video URL into the player.
/// </summary>
public class ChangeTBSourceButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Load("http://media.example:8080/demo/tiaosan_pana.mp4");
	}
}
