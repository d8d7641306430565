/*
 * Keeps a server-based clock: SetTime stores the server's Unix time, converted to local time, with
 * the local moment it arrived, and GetNow advances it by elapsed local time.
 */
using UnityEngine;
using System;

public class SVTime : TSingleton<SVTime>
{
    protected DateTime m_sv_time;        // 서버 time
    protected DateTime m_local_last_time;

    public SVTime()
    {
    }

    public void SetTime(int sv_time)
    {
        m_sv_time = Global.UnixTime.FromUnixTime(sv_time).ToLocalTime();
        m_local_last_time = DateTime.Now;
        Dbg.Log("sv_time : " + sv_time.ToString());
        Dbg.Log(m_sv_time.ToString());
    }

    public DateTime GetNow()
    {
        // Before any SetTime call, both fields are default DateTime values.
        TimeSpan ts = DateTime.Now - m_local_last_time;
        return (m_sv_time + ts);
    }
}
