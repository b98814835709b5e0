/*
 * Message bus: handlers register for an id and receive every message sent with it. A handler
 * whose object has been destroyed is dropped and never called.
 */
using System.Collections.Generic;

public class MsgManager : Singleton<MsgManager>
{
    private Dictionary<MsgID, List<IMsgHandle>> mHandles = new Dictionary<MsgID, List<IMsgHandle>>();

    public void RegistMsg(MsgID id, IMsgHandle handle)
    {
        List<IMsgHandle> list;
        if (!mHandles.TryGetValue(id, out list))
        {
            list = new List<IMsgHandle>();
            mHandles.Add(id, list);
        }
        if (!list.Contains(handle))
        {
            list.Add(handle);
        }
    }

    public void SendMsg(MsgID id, Bundle bundle)
    {
        List<IMsgHandle> list;
        if (!mHandles.TryGetValue(id, out list))
        {
            return;
        }
        list.RemoveAll(IsDestroyed);
        foreach (IMsgHandle handle in list.ToArray())
        {
            if (!IsDestroyed(handle))
            {
                handle.HandleMessage(id, bundle);
            }
        }
    }

    private static bool IsDestroyed(IMsgHandle handle)
    {
        UnityEngine.Object obj = handle as UnityEngine.Object;
        return handle == null || (obj is UnityEngine.Object && obj == null);
    }
}
