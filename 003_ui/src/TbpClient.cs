/*
 * Line-oriented TCP client that frames each message as a method name followed by "{" and a
 * newline, then zero or more CSV lines, then a closing "}" line. Poll must be called repeatedly:
 * it reads waiting bytes into m_recv_buf, runs the METHODLINE, CSVDATA, ONPARSED state machine
 * through Recv, hands each complete message to the handler registered under its name, sends a Ping
 * every PingInterval seconds and calls onThink. Merge writes outgoing messages synchronously.
 * Close only marks the state CLOSED, and the next Poll performs ForceClose, which closes the
 * streams and socket. Subclasses hook in through RegistRecvMethod and the protected virtual on*
 * methods.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.IO;


public class TbpClient
{
    ////////////////////////////////////////////////////////////////
    // define.
    ////////////////////////////////////////////////////////////////
    protected enum TBP_REQ_STAT
    {
        /// <summary>
        /// METHODLINE waits for a "name{" line, CSVDATA collects lines until a "}" line, ONPARSED
        /// means a full message awaits dispatch, and CLOSED makes the next Poll tear the connection
        /// down.
        /// </summary>
        METHODLINE,
        CSVDATA,
        ONPARSED,
        CLOSED,
    }
    
    protected enum TBP_EXCEPTION
    {
        /// <summary>
        /// Passed to onException to say which step failed; each close step reports on its own.
        /// </summary>
        CONNECT,
        CONNECT_REFUSED,
        NETWORK_STREAM_WRITE,
        NETWORK_STREAM_READ,
        CLOSE_WRITE_STREAM,
        CLOSE_READ_STREAM,
        CLOSE_SOCKET,
    }
    
    ////////////////////////////////////////////////////////////////
    // properties.
    ////////////////////////////////////////////////////////////////
    
    private String m_host = String.Empty;
    private int m_port;
    private TcpClient m_socket;
    private NetworkStream m_stream;
    private StreamWriter m_writer;
    private StreamReader m_reader;
    /// <summary>
    /// Set only once the Connect setup has reached its end and cleared by ForceClose; Poll, Merge,
    /// Close and ForceClose do nothing while it is false.
    /// </summary>
    private bool m_is_connected;
    
    /// <summary>
    /// Optional sinks; while they are null, Log and DebugLog output is dropped.
    /// </summary>
    public  Action<string> LogPrinter;
    public  Action<string> DebugLogPrinter;
    
    private TBP_REQ_STAT m_reqstat;
    
    /// <summary>
    /// Both values are in milliseconds and go straight to the socket's ReceiveTimeout and
    /// SendTimeout, so 30000 means 30 seconds.
    /// </summary>
    private int m_recv_timeout_sec = 30000;//TimeOut時間(ミリ秒)
    private int m_send_timeout_sec = 30000;
    
    /// <summary>
    /// Message being assembled; csvdata grows line by line across Poll calls until the closing "}"
    /// line arrives.
    /// </summary>
    private struct RequestData
    {
        public string method_name;
        public string csvdata;
        
        public void Clear()
        {
            method_name = String.Empty;
            csvdata = String.Empty;
        }
        
        public override string ToString()
        {
            return String.Concat(
                                 "method_name[" , method_name , "], " ,
                                 "csvdata[" , csvdata , "]"
                                 );
        }
    }
    
    /// <summary>
    /// Received bytes the parser has not consumed yet; a partial message stays here until later
    /// reads complete it.
    /// </summary>
    List<byte> m_recv_buf = new List<byte>();
    
    /// <summary>
    /// Each delimiter is ASCII, so its UTF-8 form is one byte and can be matched directly in the
    /// byte buffer.
    /// </summary>
    readonly byte CHAR_LF = Encoding.UTF8.GetBytes("\n")[0];
    readonly byte CHAR_BRACKET_L = Encoding.UTF8.GetBytes("{")[0];
    readonly byte CHAR_BRACKET_R = Encoding.UTF8.GetBytes("}")[0];
    
    private RequestData m_request;
    
    /// <summary>
    /// Handlers keyed by method name; a handler that returns a negative value makes Parsed close
    /// the connection.
    /// </summary>
    protected Dictionary<string, Func<string, int>> m_recv_method_list = new Dictionary<string, Func<string, int>>();
    
    public int PingInterval = 5;//５秒
    private DateTime m_ping_time;//ping送信したとき
    
    
    
    /// <summary>
    /// Pong is registered here with Dictionary.Add, so a subclass that registers Pong again gets an
    /// exception.
    /// </summary>
    public TbpClient()
    {
        //Ping PongはTbpClientに存在する
        RegistRecvMethod("Pong" , RecvPong);
    }
    
    ////////////////////////////////////////////////////////////////
    // methods.
    ////////////////////////////////////////////////////////////////
    #region connect
    public bool IsConnected()
    {
        return m_is_connected;
    }
    
    private void UpdateReqstat(TBP_REQ_STAT stat)
    {
        DebugLog(String.Concat("update reqstat. ", m_reqstat.ToString(), " => ", stat.ToString()));
        m_reqstat = stat;
    }
    
    /// <summary>
    /// Returns 0 on success or when already connected, and -1 when any step throws, after reporting
    /// the failure through onException.
    /// </summary>
    public int Connect(string host, int port)
    {
        if(m_is_connected)
        {
            return 0;
        }
        
        m_host = host;
        m_port = port;
        
        try
        {
            m_socket = new TcpClient(m_host, m_port);
            m_stream = m_socket.GetStream();
            m_writer = new StreamWriter(m_stream);
            m_reader = new StreamReader(m_stream);
            
            m_socket.NoDelay = false;
            m_socket.ReceiveTimeout = m_recv_timeout_sec;
            m_socket.SendTimeout = m_send_timeout_sec;
            
            m_recv_buf.Clear();
            m_request.Clear();
            
            UpdateReqstat(TBP_REQ_STAT.METHODLINE);
            // Backdating the ping time by one interval makes the first Poll send a Ping at once,
            // because the elapsed time already exceeds PingInterval.
            m_ping_time = DateTime.Now.AddSeconds(-PingInterval);
            
            m_is_connected = true;
            
            onConnected();
            
            Log(String.Concat("connect success. ", m_host, ":", m_port));
        }
        catch(SocketException e)
        {
            Log(String.Concat("SocketException ErrorCode=", e.ErrorCode));
            
            // Connection refused (10061 in Windows Sockets), by the platform's own code for it.
            if(e.SocketErrorCode == SocketError.ConnectionRefused)
            {
                // TCP/IP portがmonitorで実行されていない
                Exception(TBP_EXCEPTION.CONNECT_REFUSED, e);
                return -1;
            }
            else
            {
                Exception(TBP_EXCEPTION.CONNECT, e);
                return -1;
            }
        }
        catch(Exception e)
        {
            Exception(TBP_EXCEPTION.CONNECT, e);
            return -1;
        }
        
        return 0;
    }
    
    public void ForceClose()
    {
        if(!m_is_connected)
        {
            return;
        }
        
        try
        {
            // Each close sits in its own try, so a failure still lets the reader and socket be
            // closed and the state reset.
            m_writer.Close();
        }
        catch(Exception wr_ex)
        {
            Exception(TBP_EXCEPTION.CLOSE_WRITE_STREAM, wr_ex);
        }
        try
        {
            m_reader.Close();
        }
        catch(Exception re_ex)
        {
            Exception(TBP_EXCEPTION.CLOSE_READ_STREAM, re_ex);
        }
        try
        {
            m_socket.Close();
        }
        catch(Exception so_ex)
        {
            Exception(TBP_EXCEPTION.CLOSE_SOCKET, so_ex);
        }
        
        m_writer = null;
        m_reader = null;
        m_socket = null;
        
        m_is_connected = false;
        
        onClosed();
        
        Log("force close.");
    }
    
    /// <summary>
    /// The close is deferred: only the state changes here, and the next Poll calls ForceClose,
    /// while Merge refuses to send in the meantime.
    /// </summary>
    public void Close()
    {
        if(!m_is_connected)
        {
            return;
        }
        UpdateReqstat(TBP_REQ_STAT.CLOSED);
        Log("close.");
    }
    #endregion
    
    
    private void Exception(TBP_EXCEPTION except, Exception e)
    {
        Log(String.Concat("Exception[", except, "]: ", e));
        onException(except, e);
    }
    
    /// <summary>
    /// Returns 1 after a normal step, and 0 when not connected or when this call carried out the
    /// deferred close.
    /// </summary>
    public int Poll()
    {
        if(!m_is_connected)
        {
            return 0;
        }
        
        
        if(m_reqstat == TBP_REQ_STAT.CLOSED)
        {
            ForceClose();
            return 0;
        }
        
        
        // Reads only when bytes are waiting, so Poll does not wait on an idle connection.
        if(m_stream.DataAvailable)
        {
            ReadStreamData();
        }
        
        // A PingInterval of zero or less turns pings off.
        if(PingInterval > 0)
        {
            var elpsTime = DateTime.Now.Subtract(m_ping_time);//差を求める
            if(elpsTime.TotalSeconds > PingInterval)
            {
                m_ping_time = DateTime.Now;
                SendPing();
            }
        }
        
        
        onThink();
        
        return 1;
    }
    
    /// <summary>
    /// Merge("Foo", "a,b") writes "Foo{\na,b\n}\n", and an empty csvdata gives "Foo{\n}\n". Returns
    /// 0 even when nothing is sent because the client is closed, and -1 after a write failure,
    /// which schedules a close.
    /// </summary>
    public int Merge(string method_name, string csvdata)
    {
        if(!m_is_connected)
        {
            return 0;
        }
        if(m_reqstat == TBP_REQ_STAT.CLOSED)
        {
            return 0;
        }
        
        try
        {
            string tbp = method_name + "{\n";
            if(csvdata.Length > 0)
            {
                // A newline is appended only when missing, so the closing "}" always starts its
                // own line.
                tbp += csvdata + (csvdata.EndsWith("\n")?String.Empty:"\n");
            }
            tbp += "}\n";
            
            m_writer.Write(tbp);
            m_writer.Flush();
            
            DebugLog("*--Send: " + tbp);
        }
        catch(Exception e)
        {
            Exception(TBP_EXCEPTION.NETWORK_STREAM_WRITE, e);
            Close();
            return -1;
        }
        
        return 0;
    }
    
    
    private int ReadStreamData()
    {
        //受けたデータは全て受ける
        byte[] buffer = new byte[1024];
        
        try
        {
            int readlen;
            do
            {
                // Drains everything available now in chunks of 1024 bytes; a read of 0 bytes means
                // the peer closed the connection.
                readlen = m_stream.Read(buffer, 0, buffer.Length);
                if(readlen == 0)
                {
                    Close();
                    return -1;
                }
                for(int i=0;i<readlen;i++)
                {
                    m_recv_buf.Add(buffer[i]);
                }
            }
            while(m_stream.DataAvailable);
        }
        catch(Exception e)
        {
            Exception(TBP_EXCEPTION.NETWORK_STREAM_READ, e);
            Close();
            return -1;
        }
        
        // Recv returns how many bytes it consumed; those are removed from the front of the buffer,
        // and any unconsumed tail waits for more data.
        int recvlen = Recv(m_recv_buf, 0);
        if(0 < recvlen)
        {
            int delidx = (recvlen >= m_recv_buf.Count) ? m_recv_buf.Count : recvlen;
            
            m_recv_buf.RemoveRange(0, delidx);
            
            DebugLog("next: " + Encoding.UTF8.GetString(m_recv_buf.ToArray()));
        }
        
        return 0;
    }
    
    /// <summary>
    /// Parses from idx according to the current state and returns the bytes consumed. For
    /// "Pong{\n}\n" (8 bytes) the method line consumes 6 and the state becomes CSVDATA; the
    /// recursive call consumes "}\n" (2 bytes) and dispatches the message, so 8 is returned. On a
    /// parse failure, a handler failure, or a state already ONPARSED or CLOSED, it returns all
    /// remaining bytes so they are discarded.
    /// </summary>
    private int Recv(List<byte> p, int idx)
    {
        int reclen = (p.Count - idx);
        
        string dstr = Encoding.UTF8.GetString(p.GetRange(idx, reclen).ToArray());
        DebugLog("--*Recv: " + idx + " : " + reclen + " : " + dstr);

        int parselen = 0;
        switch(m_reqstat)
        {
            case TBP_REQ_STAT.METHODLINE:
                parselen = ParseRecvMethodName(p, idx);
                break;
            case TBP_REQ_STAT.CSVDATA:
                parselen = ParseRecvCsvData(p, idx);
                break;
            case TBP_REQ_STAT.ONPARSED:
            case TBP_REQ_STAT.CLOSED:
                return reclen;
        }
        
        if(parselen < 0)
        {
            //パースに失敗
            Close();
            return reclen;
        }
        
        //パースのチェックはしない
        if(m_reqstat == TBP_REQ_STAT.ONPARSED)
        {
            if(Parsed() < 0)
            {
                return reclen;
            }
        }
        
        // Recurses on the rest only when progress was made; a result of 0 means an incomplete
        // line, which stays buffered.
        if(0 < parselen  &&  parselen < reclen)
        {
            return parselen + Recv(p, idx + parselen);
        }
        
        return parselen;
    }
    
    /// <summary>
    /// Returns 0 when no LF has arrived yet, -1 when the line is empty or does not end in "{", and
    /// otherwise the line length including the LF. For "Pong{\n" at idx 0 the LF is at 5, so
    /// method_len is 5, the name is the first 4 bytes, and 6 is returned.
    /// </summary>
    private int ParseRecvMethodName(List<byte> p, int idx)
    {
        int tbp_idx = p.IndexOf(CHAR_LF, idx);
        if(tbp_idx < 0)
        {
            return 0;//改行がみつからないので失敗
        }
        
        if(tbp_idx <= idx || !p[tbp_idx-1].Equals(CHAR_BRACKET_L))
        {
            //"{"で終わらないのでおかしい
            return -1;
        }
        
        int method_len = tbp_idx - idx;
        m_request.method_name = Encoding.UTF8.GetString(p.GetRange(idx, method_len-1).ToArray());
        UpdateReqstat(TBP_REQ_STAT.CSVDATA);
        return method_len + 1; // +1は\n分
    }
    
    private int ParseRecvCsvData(List<byte> p, int idx)
    {
        //idxを途中まで処理して返す
        
        int index = idx;
        int pdatalen = p.Count;
        // Consumes whole lines only: each line, newline included, is appended to csvdata until a
        // line that is exactly "}" appears, which is consumed but not appended.
        while(index < pdatalen)
        {
            int tbp_idx = p.IndexOf(CHAR_LF, index);
            if(tbp_idx < 0)
            {
                break;//改行がみつからないので脱出
            }
            
            int work_len = tbp_idx - index;
            int work_len_lf = work_len+1;
            var c = p[index];
            if(c.Equals(CHAR_BRACKET_R))
            {
                if(p[(index+1)].Equals(CHAR_LF))
                {
                    //終了文字列かチェックを行っている
                    //BRAKCETの後がLFならおｋ
                    index += work_len_lf;
                    UpdateReqstat(TBP_REQ_STAT.ONPARSED);
                    break;
                }
            }
            m_request.csvdata += Encoding.UTF8.GetString(p.GetRange(index, work_len_lf).ToArray());
            index += work_len_lf;
        }
        
        // A trailing partial line is left unconsumed, and the state stays CSVDATA, so the next
        // call resumes from it.
        return index - idx;
    }
    
    /// <summary>
    /// Unknown method names are only logged. A handler that throws or returns a negative value
    /// closes the connection and yields -1 before the request is cleared. Otherwise the request is
    /// cleared and the state returns to METHODLINE, unless the handler itself called Close.
    /// </summary>
    private int Parsed()
    {
        DebugLog(m_request.ToString());
        
        if(m_recv_method_list.ContainsKey(m_request.method_name))
        {
            int result;
            try
            {
                result = m_recv_method_list[m_request.method_name](m_request.csvdata);
            }
            catch(Exception e)
            {
                Log("request func exception. " + e);
                result = -1;
            }
            if(result < 0)
            {
                Log("request func error. code=" + result);
                Close();
                return -1;
            }
        }
        else
        {
            Log("not regist method. [" + m_request.method_name + "]");
        }
        
        m_request.Clear();
        //エラーがあるかもしれないのでCloseかを判定してから遷移
        if(m_reqstat == TBP_REQ_STAT.CLOSED)
        {
            return -1;
        }
        UpdateReqstat(TBP_REQ_STAT.METHODLINE);
        return 0;
    }
    
    protected int RegistRecvMethod(string method_name, Func<string, int> func)
    {
        m_recv_method_list.Add(method_name, func);
        return 0;
    }
    
    /// <summary>
    /// Sends "Ping{\n}\n"; the result of Merge is ignored, so this always returns 0.
    /// </summary>
    public int SendPing()
    {
        Merge("Ping", String.Empty);
        return 0;
    }
    
    private int RecvPong(string csvdata)
    {
        DebugLog("RecvPong: " + csvdata);
        
        onRecvPong();
        
        return 0;
    }
    
    
    
    
    
    /// <summary>
    /// The default hooks only log their own name, and onThink runs at the end of each Poll that
    /// gets past the read and ping steps.
    /// </summary>
    protected virtual void onConnected()
    {
        Log(MethodBase.GetCurrentMethod().Name);
    }
    
    protected virtual void onClosed()
    {
        Log(MethodBase.GetCurrentMethod().Name);
    }
    
    protected virtual void onException(TBP_EXCEPTION except, Exception e)
    {
        Log(MethodBase.GetCurrentMethod().Name);
    }
    
    protected virtual void onThink()
    {
    }
    
    protected virtual void onRecvPong()
    {
        Log(MethodBase.GetCurrentMethod().Name);
    }
    
    public void Log(string msg)
    {
        if(LogPrinter != null)
        {
            LogPrinter(msg);
        }
    }
    public void DebugLog(string msg)
    {
        if(DebugLogPrinter != null)
        {
            DebugLogPrinter(msg);
        }
    }
};
