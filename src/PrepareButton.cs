/// <summary>
/// Gaze button that calls Prepare on the shared player after a dwell.
/// </summary>
public class PrepareButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.Player.Prepare();
	}
}
