/*
 * A receiver of MsgManager messages.
 */
public interface IMsgHandle
{
    void HandleMessage(MsgID id, Bundle bundle);
}
