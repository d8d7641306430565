/*
 * Sends tutorial progress steps to the server through ProtoMgr, tagging each with the device
 * model.
 */
using proto;
using proto_cl;
using UnityEngine;

public class KPIMgr : TSingleton<KPIMgr>
{
    public bool initialize()
    {
        release();
        return true;
    }

    public void release()
    {
        return;
    }

    public void TutorialProgressSend(TUTORIAL_PROGRESS stepid)
    {
        TutorialProgressSendData param = new TutorialProgressSendData();
        // The step is narrowed to a signed byte, so only values from -128 to 127 arrive unchanged.
        param.stepid = (sbyte)stepid;
        param.model = SystemInfo.deviceModel;

        ProtoMgr.Instance.TutorialProgressSend(param);

        return;
    }
}
