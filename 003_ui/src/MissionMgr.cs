/*
 * Holds the mission list from the server, split into missions whose state is not 2 and missions
 * whose state is 2. is_busy is set when a request is sent and cleared when its reply is handled.
 * UpdateMissionInfo, which is meant to be called repeatedly, fires OnTimeChangeFunc at most once
 * per second of server time.
 */
using System.Linq;
using System;

public class MissionMgr : TSingleton<MissionMgr>
{
    DateTime lastUpdateTime;

    public event System.Action OnTimeChangeFunc;
    public event System.Action<proto.MissionRewardReceiveData> OnMissionRewardReceiveFunc;

    public bool is_busy
    {
        get;
        private set;
    }

    public proto.MissionInfo[] missionInfos
    {
        get;
        private set;
    }

    public proto.MissionInfo[] receivedMissionInfos 
    {
        get;
        private set;
    }

    public void MissionListShowSend()
    {
        is_busy = true;
        proto_cl.ProtoMgr.Instance.MissionShowSend(new proto.MissionShowSendData
        {
            is_reward = 1,
        });
    }

    public void OnMissionListReceive(proto.MissionShowReceiveData receive_data)
    {
        is_busy = false;

        // A reply with no missions clears both arrays.
        if(receive_data.missions == null)
        {
            missionInfos = null;
            receivedMissionInfos = null;

            return;
        }

        missionInfos = receive_data.missions.Where(info => info.state != 2).ToArray();
        receivedMissionInfos = receive_data.missions.Where(info => info.state == 2).ToArray();
    }

    public void MissionRewardReceiveSend(int[] mission_ids)
    {
        is_busy = true;
        proto.MissionRewardSendData data = new proto.MissionRewardSendData
        {
            missionids = mission_ids,
        };
        proto_cl.ProtoMgr.Instance.MissionRewardSend(data);
    }

    /// <summary>
    /// The pending list is rebuilt only from receive_missions. Unlike the item callbacks,
    /// OnMissionRewardReceiveFunc is not cleared after it fires.
    /// </summary>
    public void OnMissionRewardReceive(proto.MissionRewardReceiveData receive_data)
    {
        is_busy = false;
        
        missionInfos = receive_data.receive_missions.Where(info => info.state != 2).ToArray();
        // Newly rewarded missions are appended to the earlier received list. A missing earlier list
        // is treated as empty.
        receivedMissionInfos = (receivedMissionInfos ?? new proto.MissionInfo[0]).Concat(receive_data.reward_missions).ToArray();

        Array.Sort(receivedMissionInfos, (lhs, rhs) =>
        {
            // Sorts ascending by view_prio, then by missionid. For example, prio 1 id 10 against
            // prio 1 id 4 gives 6, so id 4 goes first.
            return lhs.view_prio != rhs.view_prio ? lhs.view_prio - rhs.view_prio : lhs.missionid - rhs.missionid;
        });

        if (OnMissionRewardReceiveFunc != null)
        {
            OnMissionRewardReceiveFunc(receive_data);
        }
    }

    public void UpdateMissionInfo()
    {
        // lastUpdateTime starts at the default DateTime, so the first call always fires.
        if ((TSingleton<SVTime>.getInstance.GetNow() - lastUpdateTime).TotalSeconds >= 1)
        {
            lastUpdateTime = TSingleton<SVTime>.getInstance.GetNow();
            if (OnTimeChangeFunc != null)
            {
                OnTimeChangeFunc();
            }
        }
    }
}
