public class PrepareButton : UIButton
{
	public override void Response()
	{
	}
}
