/*
 * Runs a line-based script: CSV splits the text into space-separated cells, and update() is called
 * each frame to run lines in order until a command suspends, a wait begins or the script ends.
 * Each line's command is read from the cell at column m_indent_count, so "{" and "}" move the
 * column that the lines after them are read from. A command is tried as a built-in function, then
 * as a variable declaration, then as a sub-command sent to a named variable held in m_value_list.
 * Variable and signal lookups that miss here fall back to the ScriptorMgr global scriptor. Script
 * text comes from setScript or the asynchronous loadCSV, and update does nothing until that load
 * has finished.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The usual order is setScript or loadCSV, then start, then update every frame. end rewinds the
/// read position and fires the end callback, and clear or release drops values, callbacks, waits
/// and loader requests.
/// </summary>
public class ScriptorBase
{
    public string	name{
        get{
            return m_name;
        }
    }
    
    public CSV		script{
        get{
            return m_script;
        }
    }
    
    public List<ValueItem>	value_list{
        get{
            return m_value_list;
        }
    }

    public void	release(){
        clear();
    }
    
    /// <summary>
    /// Returns the scriptor to an empty, stopped state. Values are released, callbacks and signals
    /// are dropped, and waits are reset. Any loader request still registered for this instance is
    /// withdrawn through removeRequest, so it is not left pending.
    /// </summary>
    public virtual void	clear(){
        // The loader may be absent, so it is null-checked before removeRequest is called below.
        Loader loader = ServiceLocator<Loader>.getInstance;
        m_name = string.Empty;
        m_script.clear();
        clearValueList();
        m_is_end = false;
        m_flags = 0;
        m_load_end_func = null;
        m_end_func = null;
        m_signal_list.Clear();
        m_wait_list.Clear();
        m_wait_time = 0.0f;
        m_wait_cache = false;
        m_wait_async_load_list.Clear();
        if(loader != null){
            loader.removeRequest(this);
        }
        m_wait_async_count = 0;
    }

    /// <summary>
    /// Each value is released before it is removed, because the list owns the variables it holds.
    /// </summary>
    public void	clearValueList(){
        while(m_value_list.Count > 0){
            m_value_list[0].val.release();
            m_value_list.RemoveAt(0);
        }
    }
    
    public void	setName(string name){
        m_name = name;
    }

    /// <summary>
    /// Replaces the whole script with the given text, split on spaces. Returns false only when
    /// CSV.setData rejects the text.
    /// </summary>
    public bool	setScript(string script){
		if(m_script.setData(script, SEPARATOR_CHAR) == false){
			return false;
		}
		return true;
    }

	/// <summary>
	/// Appends the text to the current script instead of replacing it.
	/// </summary>
	public bool addScript(string script){
		if(m_script.addData(script, SEPARATOR_CHAR, 0) == false){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Starts an asynchronous load of one file, and onLoadCSV receives the result and calls func.
	/// If the name is empty or another load is pending, func is called with false at once and
	/// nothing is queued. A load that is already pending carries on untouched.
	/// </summary>
	public bool	loadCSV(string file_name, LoadEndFunc func=null){
        if(string.IsNullOrEmpty(file_name) == false){
            if(isWaitAsyncLoad() == false){
                setLoadEndFunc(func);
                m_wait_async_load_list.Add(file_name);
                ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Script, m_wait_async_load_list[0], m_wait_async_load_list[0], onLoadCSV, this);
                return true;
            }
        }
        if(func != null){
            func(this, false);
        }
    	return false;
	}

    /// <summary>
    /// Queues several candidate files. Only the head is requested, and onLoadCSV requests the next
    /// one each time a file fails to load, so the first file that loads wins. For example, with
    /// {"a","b"} and "a" missing, "b" is loaded. A null or empty array, or a load already pending,
    /// reports false at once.
    /// </summary>
    public bool	loadCSV(string[] file_names, LoadEndFunc func=null){
        if(file_names != null){
            if(file_names.Length > 0){
                if(isWaitAsyncLoad() == false){
                    setLoadEndFunc(func);
                    m_wait_async_load_list.AddRange(file_names);
                    ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Script, m_wait_async_load_list[0], m_wait_async_load_list[0], onLoadCSV, this);
                    return true;
                }
            }
        }
        if(func != null){
            func(this, false);
        }
        return false;
    }

    /// <summary>
    /// Begins playback without moving the read position; end() is what rewinds it. If the scriptor
    /// is already playing, only the end callback is replaced, and the result is true in both cases.
    /// </summary>
    public bool	start(bool is_immediate=false, EndFunc end_func=null){
        if(isPlay() == false){
            Dbg.LogScript(name, "script start! immediate=" + is_immediate);
            m_is_end = false;
            Global.setFlags (ref m_flags, (uint)FLAG.PLAY, (uint)FLAG.PLAY);
            setEndFunc(end_func);
            m_last_time = Time.realtimeSinceStartup;
            m_wait_list.Clear();
            m_wait_time = 0.0f;
            m_indent_count = 0;
            // With is_immediate, the first lines run inside this call instead of waiting for the
            // next frame.
            if(is_immediate){
                update(0.0f);
            }
            return true;
        }
        setEndFunc(end_func);
        return true;
    }
    
    /// <summary>
    /// m_is_end guards this, so the end callback fires once per run. The read position is rewound
    /// before the callback runs, so the callback may call start again.
    /// </summary>
    public void	end(){
        if(isEnd()){
        }else{
            Dbg.LogScript(name, "script end!");
            m_is_end = true;
            Global.setFlags (ref m_flags, 0, (uint)FLAG.PLAY);
            m_wait_list.Clear();
            m_wait_time = 0.0f;
            m_indent_count = 0;
            m_script.resetPos();
            if(m_end_func != null){
                m_end_func(this);
            }
        }
    }

    /// <summary>
    /// Runs one frame. After the guards it updates variables and wait conditions, then runs lines
    /// until a command suspends or the script runs out. The time argument is subtracted from the
    /// Wait timer.
    /// </summary>
    public void	update(float time){
        if(isWaitAsyncLoad()){
            return;
        }
        if(isValid() == false){
            return;
        }
        if(isEnd()){
            return;
        }
        if(isPlay() == false){
            return;
        }
        if(isPause()){
            return;
        }
        if(isWaitAsync()){
            return;
        }

        // Variables that have become invalid are released and dropped. idx only advances when an
        // item is kept, so removing one does not skip the next.
        int idx = 0;
        for(;idx < m_value_list.Count;){
            ValueItem item = m_value_list[idx];
            if(item.val.isValid() == false){
                item = m_value_list[idx];
                item.val.release();
                m_value_list.RemoveAt(idx);
                continue;
            }
            m_value_list[idx].val.update(time);
            idx++;
        }

        // A waited-on value leaves the wait list once it is invalid or no longer waiting. Lines
        // run again only when the list, the timer and the cache wait are all clear.
        for(idx = 0;idx < m_wait_list.Count;){
            if(m_wait_list[idx].isValid() == false || m_wait_list[idx].isWait() == false){
                m_wait_list.RemoveAt(idx);
                continue;
            }
            idx++;
        }
        
        if(m_wait_time > 0.0f){
            m_wait_time -= time;
        }
        
        // The wait started by the Cache command ends once the loader reports that no load is in
        // progress.
        if(m_wait_cache){
            if(ServiceLocator<Loader>.getInstance.isLoading == false){
                m_wait_cache = false;
            }
        }
        
        // isWait returns false in skip mode, so skipping runs straight through every wait.
        if(isWait()){
            return;
        }
        bool is_continue = false;
        while(m_script.isLineEnd() == false)
        {
            bool is_line_end = true;
            
            if(isIgnoreLine() == false)
            {
                // The command is the cell at the current indent column; cells to its left are not
                // read as the command.
                m_script.setParamPos(m_indent_count);
                string cmd = m_script.popString();
                if(string.IsNullOrEmpty(cmd) == false)
                {
                    // Cells starting with "[" are jump labels and are passed over here. Braces are
                    // handled in the else branch.
                    if(cmd[0] != '[' && cmd.CompareTo("{") != 0 && cmd.CompareTo("}") != 0)
                    {
                        // If a command succeeds but started async work, SUCCESS becomes
                        // SUSPENSION, so the next line waits for that work.
                        int res = execCommand(cmd);
                        if(res == (int)RES.SUCCESS && isWaitAsync()){
                            res = (int)RES.SUSPENSION;
                        }
                        if(res == (int)RES.SUCCESS)
                        {
                        }
                        else if(res == (int)RES.SUSPENSION)
                        {
                            // On suspension the position moves past this line and the frame's run
                            // stops, and is_continue blocks the end-of-script check below. In skip
                            // mode the loop carries on in the same frame.
                            if(isSkip() == false){
                                is_continue = true;
                                m_script.nextLine();
                                break;
                            }
                        }
                        else
                        {
                            // Unknown commands return NONE (code 0) and also land here, so they
                            // are logged and execution continues on the next line.
                            Dbg.LogScript(name, "Scriptor::update : error! code=" + res + " line=" + m_script.line_pos + " cmd=" + cmd + " param=" + (m_script.param_pos-1) + " indent_count=" + m_indent_count, true);
                        }
                    }else{
                        // "{" opens a block, and the lines after it are read one column further
                        // right.
                        if(cmd.CompareTo("{") == 0){
                            m_indent_count++;
                        }else if(cmd.CompareTo("}") == 0){
                            if(m_indent_count > 0){
                                m_indent_count--;
                                // When a block closes while a While is active, the code scans
                                // upward in the outer column for the nearest "{". If the line
                                // above that "{" is While, the position stays on the While line
                                // and is_line_end is false, so the next pass runs While again and
                                // re-tests its condition. Otherwise the position returns to the
                                // "}" line.
                                if(m_lerp_count > 0){
                                    int tmp_line = m_script.line_pos;
                                    // This is the column one to the right of the outer one, where
                                    // "}" was read, so restoring it lets nextLine resume normally.
                                    int tmp_indent = m_indent_count+1;
                                    do{
                                        m_script.setPos(m_script.line_pos-1, m_indent_count);
                                        if(string.Compare("{", m_script.getString()) == 0){
                                            if(m_script.line_pos > 0){
                                                m_script.setPos(m_script.line_pos-1, m_indent_count);
                                                if(string.Compare("While", m_script.getString()) == 0){
                                                    // The count drops here, and _while raises it again
                                                    // if the condition still holds.
                                                    m_lerp_count--;
                                                    is_line_end = false;
                                                }else{
                                                    m_script.setPos(tmp_line, tmp_indent);
                                                }
                                            }
                                            break;
                                        }
                                    }while(m_script.line_pos > 0);
                                }
                            }
                        }
                    }
                }
            }
            // is_line_end is false only when rewinding to a While line, which must run again
            // rather than be stepped past.
            if(is_line_end){
                m_script.nextLine();
            }
        }

        // Reaching the last line ends the script, except in a frame stopped by a suspension. In
        // that case end() happens on a later update that finds no wait.
        if(is_continue == false && m_script.isLineEnd()){
            end();
        }
    }

    /// <summary>
    /// A paused scriptor returns from update early, before the Wait timer is counted down, so the
    /// timer stands still.
    /// </summary>
    public void	pause(bool b){
        if(b){
            Global.setFlags(ref m_flags, (uint)FLAG.PAUSE, (uint)FLAG.PAUSE);
        }else{
            Global.setFlags(ref m_flags, 0, (uint)FLAG.PAUSE);
        }
    }

    /// <summary>
    /// Only sets the flag that isAutoDestroy reads; nothing else in this class acts on it.
    /// </summary>
    public void	autoDestroy(bool b){
        if(b){
            Global.setFlags(ref m_flags, (uint)FLAG.AUTODESTROY, (uint)FLAG.AUTODESTROY);
        }else{
            Global.setFlags(ref m_flags, 0, (uint)FLAG.AUTODESTROY);
        }
    }
    
    /// <summary>
    /// Skip mode is turned on only for a valid, playing, unpaused scriptor that has not ended, but
    /// turning it off always works. While skip mode is on, waits are ignored and suspending
    /// commands do not stop the frame.
    /// </summary>
    public void	skip(bool b){
        if(b){
            if(isValid() == false){
                return;
            }
            if(isEnd()){
                return;
            }
            if(isPlay() == false){
                return;
            }
            if(isPause()){
                return;
            }
            Global.setFlags(ref m_flags, (uint)FLAG.SKIP, (uint)FLAG.SKIP);
        }else{
            Global.setFlags(ref m_flags, 0, (uint)FLAG.SKIP);
        }
    }

    public void	setLoadEndFunc(LoadEndFunc func){
        m_load_end_func = func;
    }
    
    public void	setEndFunc(EndFunc func){
        m_end_func = func;
    }

    /// <summary>
    /// Registering a name again replaces the earlier handler and moves it to the end of the list.
    /// This changes the indices that callSignalFunc(int) uses.
    /// </summary>
    public void	AddSignalFunc(string name, SignalFunc func){
        removeSignalFunc(name);
        SignalItem item = new SignalItem();
        item.name = name;
        item.func = func;
        m_signal_list.Add(item);
    }
    
    public void	removeSignalFunc(string name){
        for(int idx = 0;idx < m_signal_list.Count;idx++){
            if(m_signal_list[idx].name.CompareTo(name) == 0){
                m_signal_list.RemoveAt(idx);
                return;
            }
        }
    }
    
    /// <summary>
    /// idx is the position in registration order, as used by a numeric Signal argument.
    /// </summary>
    public bool	callSignalFunc(int idx){
        if(idx >= m_signal_list.Count){
            return false;
        }
        m_signal_list[idx].func(this);
        return true;
    }

    /// <summary>
    /// Searches this scriptor's handlers first, then asks the global scriptor. The check against
    /// this keeps the global scriptor from calling itself.
    /// </summary>
    public bool	callSignalFunc(string name) {
        for(int idx = 0;idx < m_signal_list.Count;idx++){
            SignalItem item = m_signal_list[idx];
            if(item.name.CompareTo(name) == 0){
                m_signal_list[idx].func(this);
                return true;
            }
        }
        
        ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.getInstance;
        if(scriptor_mgr.g_scriptor != this){
            if(scriptor_mgr.g_scriptor.callSignalFunc(name)){
                return true;
        	}
        }
        return false;
    }

    /// <summary>
    /// Resolves dotted paths. The first segment has its %name% parts expanded and names a variable
    /// here, and each later segment asks the previous variable for a member. For example,
    /// "win.title" finds "win" and then calls win.getValue("title"). If any step fails, the whole
    /// unexpanded path is retried on the global scriptor.
    /// </summary>
    public ScriptorVariableBase	getValue(string val_name) {
    	string[] parse_val_names = val_name.Split(new char[]{'.'});
        parse_val_names[0] = convValueName(parse_val_names[0]);
    	ScriptorVariableBase val = null;
    	
        for(int idx = 0;idx < m_value_list.Count;idx++){
            ValueItem item = m_value_list[idx];
            if(item.name.CompareTo(parse_val_names[0]) == 0){
                val = m_value_list[idx].val;
                break;
            }
        }

    	for(int idx = 1;idx < parse_val_names.Length;idx++){
    		if(val == null){
    			break;
    		}
    		val = val.getValue(parse_val_names[idx]);
    	}

        if(val == null){
            ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.getInstance;
            if(scriptor_mgr.g_scriptor != this){
                val = scriptor_mgr.g_scriptor.getValue(val_name);
            }
        }
        return val;
    }

	/// <summary>
	/// Returns null both when nothing is found and when the value is not a T.
	/// </summary>
	public T getValue<T>(string val_name) where T : ScriptorVariableBase {
        ScriptorVariableBase val = getValue(val_name);
        if(val == null){
            return null;
        }
        return val as T;
	}

    /// <summary>
    /// The name is expanded first and must then contain none of " . , % [ ]. Elsewhere these
    /// characters mark string literals, member paths, vectors, substitution and labels. An existing
    /// value with the same name is released and replaced, and the new entry is appended to this
    /// scriptor's list only.
    /// </summary>
    public bool	setValue(string val_name, ScriptorVariableBase val) {
        val_name = convValueName(val_name);
        if(isValidValueName(val_name) == false){
            return false;
        }
        if(isValidValue(val_name)){
            removeValue(val_name);
        }
        ValueItem valueItem = new ValueItem();
        valueItem.name = val_name;
        valueItem.val = val;
        m_value_list.Add(valueItem);
        return true;
    }

    /// <summary>
    /// Removes and releases the first match in this scriptor only, with no name expansion and no
    /// global fallback.
    /// </summary>
    public void	removeValue(string val_name) {
        for(int idx = 0;idx < m_value_list.Count;idx++){
            ValueItem item = m_value_list[idx];
            if(item.name.CompareTo(val_name) == 0){
                m_value_list[idx].val.release();
                m_value_list.RemoveAt(idx);
                return;
            }
        }
    }
    
    /// <summary>
    /// Checks this scriptor only, unlike getValue.
    /// </summary>
    public bool	isValidValue(string val_name){
        for(int idx = 0;idx < m_value_list.Count;idx++){
            if(m_value_list[idx].name.CompareTo(val_name) == 0){
                return true;
            }
        }
        return false;
    }

    public bool isValid(){
        return m_script.isValid();
    }

    public bool isEnd(){
        return m_is_end;
    }

    public bool	isPlay(){
        return (m_flags & (uint)FLAG.PLAY) != 0;
    }

    public bool	isPause(){
        return (m_flags & (uint)FLAG.PAUSE) != 0;
    }

    public bool	isAutoDestroy(){
        return (m_flags & (uint)FLAG.AUTODESTROY) != 0;
    }
    
    public bool	isSkip(){
        return (m_flags & (uint)FLAG.SKIP) != 0;
    }
    
    /// <summary>
    /// Overridable; update calls it before running any lines.
    /// </summary>
    public virtual bool	isWait(){
        if(isSkip()){
            return false;
        }
        if(m_wait_list.Count > 0 || m_wait_time > 0.0f || m_wait_cache){
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while any variable reports async work, or while create2DObject calls have not yet been
    /// matched by onCreateObject.
    /// </summary>
    public bool isWaitAsync() {
        for(int idx = 0;idx < m_value_list.Count;idx++){
            if(m_value_list[idx].val.isWaitAsync()){
                return true;
            }
        }
        if(m_wait_async_count > 0){
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// A non-empty candidate queue means a loadCSV or Insert load is in flight. update and further
    /// loadCSV calls wait while this is true.
    /// </summary>
    public bool isWaitAsyncLoad() {
        return (m_wait_async_load_list.Count > 0) ? true : false;
    }

    /// <summary>
    /// Reads the next cell as a value, trying in order: an existing variable name, a quoted string,
    /// a comma vector of 2 to 4 parts, an int, then a float. A variable therefore wins over a
    /// literal with the same text. Returns null at the end of the line or when nothing matches.
    /// </summary>
    public ScriptorVariableBase	popScriptValue() {
        if(m_script.isParamEnd()){
            return null;
        }

        string val_str = m_script.popString();
        if(val_str.Length <= 0){
            return null;
        }

        ScriptorVariableBase val = getValue(val_str);
        if(val != null){
            return val;
        }

        // The quotes are stripped, so a cell written "abc" with its quotes becomes the string abc.
        if(val_str[0] == '"' && val_str[val_str.Length-1] == '"'){
            return new ScriptorVariableString(val_str.Substring(1, val_str.Length-2));
        }
        
        // Each part is a float literal or a numeric variable. For example, "1,2.5,x" with x
        // holding 3 gives Vector3(1, 2.5, 3).
        string[] parse_vals = val_str.Split(new char[]{','});
        
        if(2 <= parse_vals.Length && parse_vals.Length <= 4){
            float[] floats = new float[parse_vals.Length];
            for(int idx = 0;idx < parse_vals.Length;idx++){
                if(float.TryParse(parse_vals[idx], out floats[idx]) == false){
                    ScriptorVariableNumber temp = getValue<ScriptorVariableNumber>(parse_vals[idx]);
                    if(temp == null){
                        Dbg.LogScript(name, "popScriptValue : error! parse Vector (" + idx + "," + parse_vals[idx] + ")", true);
                        return null;
                    }
                    floats[idx] = temp.getFloat();
                }
            }
            switch(parse_vals.Length){
                case 2:{ return new ScriptorVariableVector2(new Vector2(floats[0], floats[1])); }
                case 3:{ return new ScriptorVariableVector3(new Vector3(floats[0], floats[1], floats[2])); }
                case 4:{ return new ScriptorVariableVector4(new Vector4(floats[0], floats[1], floats[2], floats[3])); }
            }
            return null;
        }
        // Five or more comma-separated parts are rejected.
        if(parse_vals.Length > 4){
            Dbg.LogScript(name, "popScriptValue : error! un support Vector", true);
            return null;
        }

        // Only cells without a comma reach here. "5" becomes an Int, while "5.5" fails int parsing
        // and becomes a Float.
        int iVal;
        if(int.TryParse(val_str, out iVal)){
            return new ScriptorVariableInt(iVal);
        }
        
        float fVal;
        if(float.TryParse(val_str, out fVal)){
            return new ScriptorVariableFloat(fVal);
        }

        Dbg.LogScript(name, "popScriptValue : error! un support Variable val_name=" + val_str, true);
        return null;
    }
    
    public T popScriptValue<T>() where T : ScriptorVariableBase {
        ScriptorVariableBase val = popScriptValue();
        if(val == null){
            return null;
        }
        return val as T;
    }

    public int jump(string tgt){
        return _jump(tgt);
    }
    
    /// <summary>
    /// Paired with subWaitAsync. While the count is above zero, update runs no lines, and the count
    /// never drops below zero.
    /// </summary>
    public void addWaitAsync() {
        m_wait_async_count++;
    }
    
    public void subWaitAsync() {
        m_wait_async_count--;
        if(m_wait_async_count < 0){
            m_wait_async_count = 0;
        }
    }
    
    /// <summary>
    /// Loader callback for loadCSV. A null asset drops the failed head candidate and requests the
    /// next one; when none remain, the load-end callback gets false. On success the remaining
    /// candidates are discarded, the script text is replaced and the callback gets true. The
    /// callback is cleared after it runs, so it fires once per load.
    /// </summary>
    public void	onLoadCSV(Object obj, string path){
        TextAsset text_asset = obj as TextAsset;
        if(m_wait_async_load_list.Count > 0){
            m_wait_async_load_list.RemoveAt(0);
        }
        if(text_asset == null){
            if(isWaitAsyncLoad()){
                ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Script, m_wait_async_load_list[0], m_wait_async_load_list[0], onLoadCSV, this);
            }else{
                if(m_load_end_func != null){
                    m_load_end_func(this, false);
                    m_load_end_func = null;
                }
            }
            return;
        }
        m_wait_async_load_list.Clear();
        m_script.setData(text_asset.text, SEPARATOR_CHAR);
        if(m_load_end_func != null){
            m_load_end_func(this, true);
            m_load_end_func = null;
        }
    }

    /// <summary>
    /// Loader callback for Insert. On success the text goes in at the current line, which _Insert
    /// left at the index of the deleted Insert line, so the inserted lines run next. A failed load
    /// only removes the pending entry, and execution continues after the removed line.
    /// </summary>
    public void	onInsertLoadCSV(Object obj, string path){
        TextAsset textAsset = obj as TextAsset;
        if(m_wait_async_load_list.Count > 0){
            m_wait_async_load_list.RemoveAt(0);
        }
        if(textAsset == null){
            return;
        }
        m_wait_async_load_list.Clear();
        m_script.insertData(m_script.line_pos, textAsset.text, SEPARATOR_CHAR, m_indent_count);
    }
    
    /// <summary>
    /// A line is ignored when it has no cells, when every cell is empty, or when any non-empty cell
    /// starts with "#". All cells are checked, so a "#" anywhere disables the whole line. The
    /// parameter position is restored before returning.
    /// </summary>
    protected bool isIgnoreLine(){
        int tmp_pos = m_script.param_pos;
        if(m_script.getParamCount() <= 0){
            return true;
        }
        bool res = true;
        for(int param_pos = 0;param_pos < m_script.getParamCount();param_pos++){
            m_script.setParamPos(param_pos);
            string command = m_script.getString();
            if(string.IsNullOrEmpty(command) == false){
                res = false;
                break;
            }
        }
        if(res == false){
            for(int param_pos = 0;param_pos < m_script.getParamCount();param_pos++){
                m_script.setParamPos(param_pos);
                string command = m_script.getString();
                if(string.IsNullOrEmpty(command) == false){
                    if(command[0] == '#'){
                        res = true;
                        break;
                    }
                }
            }
        }
        m_script.setParamPos(tmp_pos);
        return res;
    }

    public void	indentSkip(){
        // インデントの中身をスキップ.
        if(string.Compare("{", m_script.getString()) == 0){
            // Stops on the first later line with "}" in the same column, or at the end of the
            // script, and the caller's nextLine then moves past that "}". If the current cell is
            // not "{", nothing moves, leaving a one-line body for the caller to step over.
            do{
                m_script.nextLine();
                m_script.setParamPos(m_indent_count);
                if(string.Compare("}", m_script.getString()) == 0){
                    break;
                }
            }while(m_script.isLineEnd() == false);
        }
    }

	protected bool isValidValueName(string val_name) {
        if(val_name.IndexOf('"') >= 0){ return false; }
        if(val_name.IndexOf('.') >= 0){ return false; }
        if(val_name.IndexOf(',') >= 0){ return false; }
        if(val_name.IndexOf('%') >= 0){ return false; }
        if(val_name.IndexOf('[') >= 0){ return false; }
        if(val_name.IndexOf(']') >= 0){ return false; }
        return true;
	}
	
	/// <summary>
	/// Replaces each %name% with that variable's getString. For example, "a%i%b" with i holding 3:
	/// start_pos is 1, end_pos is 3, res becomes "a3" and idx becomes 4. No "%" follows, so "b" is
	/// appended, giving "a3b". Scanning stops at an unmatched "%" or an unknown name and keeps the
	/// rest as it is; if nothing was replaced, the input is returned unchanged.
	/// </summary>
	protected string convValueName(string val_name){
        string res = string.Empty;
        int idx = 0;
        while(idx < val_name.Length){
            int start_pos = val_name.IndexOf('%', idx);
            if(start_pos < 0){ break; }
            int end_pos = val_name.IndexOf('%', start_pos + 1);
            if(end_pos < 0){ break; }
            string temp_val_name = val_name.Substring(start_pos + 1, end_pos - 1 - start_pos);
            ScriptorVariableBase val = getValue(temp_val_name);
            if(val == null){ break; }
            res += val_name.Substring(idx, start_pos - idx);
            res += val.getString();
            idx = end_pos + 1;
        }
        if(idx <= 0){
            return val_name;
        }
        res += val_name.Substring(idx);
        return res;
	}
	
	/// <summary>
	/// Handles declarations such as "Int name init". It creates a default instance of the mapped
	/// type and registers it under the next cell. If another cell follows, that cell goes to the
	/// new variable's execCommand as its first sub-command. Returns false for an empty line, an
	/// unmapped type, a rejected name or a failed sub-command; in that last case the variable stays
	/// registered.
	/// </summary>
	protected virtual bool createScriptValue(System.Type type){
        if(m_script.isParamEnd()){
            return false;
        }
        
        ScriptorVariableBase val = null;
        if(type == typeof(ScriptorVariableInt)                 ){ val = new ScriptorVariableInt(0); }
        else if(type == typeof(ScriptorVariableFloat)          ){ val = new ScriptorVariableFloat(0.0f); }
        else if(type == typeof(ScriptorVariableString)         ){ val = new ScriptorVariableString(string.Empty); }
        else if(type == typeof(ScriptorVariableVector2)        ){ val = new ScriptorVariableVector2(); }
        else if(type == typeof(ScriptorVariableVector3)        ){ val = new ScriptorVariableVector3(); }
        else if(type == typeof(ScriptorVariableVector4)        ){ val = new ScriptorVariableVector4(); }
        else if(type == typeof(ScriptorVariableGameObject)     ){ val = new ScriptorVariableGameObject(); }
        else if(type == typeof(ScriptorVariableModel)          ){val = new ScriptorVariableModel();}
        else if(type == typeof(ScriptorVariableFx)             ){val = new ScriptorVariableFx();}
        else if(type == typeof(ScriptorVariableImage)          ){ val = new ScriptorVariableImage(); }
        else if(type == typeof(ScriptorVariableCharacterImage) ){ val = new ScriptorVariableCharacterImage(); }
        else if(type == typeof(ScriptorVariableLabel)          ){ val = new ScriptorVariableLabel(); }
        else if(type == typeof(ScriptorVariableCounter)        ){ val = new ScriptorVariableCounter(); }
        else if(type == typeof(ScriptorVariableWindow)         ){ val = new ScriptorVariableWindow(); }
        if(val == null){
            return false;
        }
        if(setValue(m_script.popString(), val) == false){
            return false;
        }
        if(m_script.isParamEnd() == false){
            if(val.execCommand(this, m_script.popString()) == false){
                return false;
            }
        }
        return true;
	}

    /// <summary>
    /// Evaluates a condition from the remaining cells. A lone operand gives its getBool. Otherwise
    /// the operand's calcBool is called repeatedly with this scriptor, each call returning the
    /// value the next step starts from, until the line runs out. Returns false if any step yields
    /// null.
    /// </summary>
    protected bool calcBool(out bool o){
        o = false;
        ScriptorVariableBase val = popScriptValue();
        if(val == null){
            return false;
        }
        if(m_script.isParamEnd()){
            o = val.getBool();
            return true;
        }
        while(m_script.isParamEnd() == false){
            val = val.calcBool(out o, this);
            if(val == null){
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Built-in commands. Anything else returns NONE, so execCommand can try declarations and
	/// variables next. SUSPENSION stops this frame's run after the current line.
	/// </summary>
	protected virtual int	execFunctionCommand(string cmd) {
		if(string.Compare(cmd, "Log") == 0)
		{
            string str = "Log(" + m_script.line_pos + ") :";
            while(m_script.isParamEnd() == false){
                ScriptorVariableBase val = popScriptValue();
                if(val == null){
                    return (int)RES.ERROR;
                }
                str += " " + val.getString();
            }
            Dbg.LogScript(name, str);
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Wait") == 0)
		{
            // A number sets the timer, which update counts down by its time argument. Any other
            // value is kept in m_wait_list until it stops reporting isWait. With no argument the
            // timer is zeroed, but the command still suspends, giving up one frame.
            if(m_script.isParamEnd() == false){
                ScriptorVariableBase val = popScriptValue();
                if(val == null){
                    return (int)RES.ERROR;
                }
                if(val.getType() == ScriptorVariableBase.TYPE.INT || val.getType() == ScriptorVariableBase.TYPE.FLOAT){
                    ScriptorVariableNumber temp = (ScriptorVariableNumber)val;
                    m_wait_time = temp.getFloat();
                }else{
                    m_wait_list.Add(val);
                }
            }else{
                m_wait_time = 0;
            }
            return (int)RES.SUSPENSION;
        }
		else if(string.Compare(cmd, "Del") == 0)
		{
            if(m_script.isParamEnd()){
            	return (int)RES.ERROR;
            }
            // The raw cell is used, without %name% expansion.
            removeValue(m_script.popString());
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "End") == 0)
		{
            // Suspends after end() so that update stops running lines in this frame.
            end();
            return (int)RES.SUSPENSION;
        }
		else if(string.Compare(cmd, "Signal") == 0)
		{
            // A numeric argument calls the handler at that registration index through getInt. A
            // string calls by name and also checks the global scriptor. Success suspends, so the
            // rest of the script runs on a later update; any other outcome is an error.
            ScriptorVariableBase val = popScriptValue();
            if(val == null){
                return (int)RES.ERROR;
            }
            if(val.getType() == ScriptorVariableBase.TYPE.INT || val.getType() == ScriptorVariableBase.TYPE.FLOAT){
                ScriptorVariableNumber temp = (ScriptorVariableNumber)val;
                if(callSignalFunc(temp.getInt())){
                    return (int)RES.SUSPENSION;
                }
            }else if(val.getType() == ScriptorVariableBase.TYPE.STRING){
                if(callSignalFunc(val.getString())){
                    return (int)RES.SUSPENSION;
                }
            }
            return (int)RES.ERROR;
        }
		else if(string.Compare(cmd, "Jump") == 0)
		{
            // The label cell must match exactly, brackets included: "Jump [loop]" finds a line
            // whose first cell is "[loop]".
            return _jump(m_script.popString());
        }
		else if(string.Compare(cmd, "IF") == 0)
		{
            return _if(true);
        }
		else if(string.Compare(cmd, "IFN") == 0)
		{
            return _if(false);
        }
		else if(string.Compare(cmd, "ELSE") == 0 || string.Compare(cmd, "ELSEIF") == 0 || string.Compare(cmd, "ELSEIFN") == 0)
		{
            // These keywords are reached only when the IF branch before them ran, so their own
            // body on the following line is skipped. A chain of ELSEIF and ELSE lines is skipped
            // one link at a time as each keyword line comes up.
            m_script.nextLine();
            m_script.setParamPos(m_indent_count);
            indentSkip();
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "While") == 0)
		{
            return _while();
        }
		else if(string.Compare(cmd, "Insert") == 0)
		{
            return _Insert();
        }
		else if(string.Compare(cmd, "InvalidSkip") == 0)
		{
	        // The numeric argument is turned into a bool with getBool and passed to ScriptorMgr.
	        ScriptorVariableNumber val = popScriptValue<ScriptorVariableNumber>();
            if(val == null){
                return (int)RES.ERROR;
            }
            ScriptorMgr scriptor_mgr = TSingleton<ScriptorMgr>.getInstance;
            scriptor_mgr.setInvalidSkip(val.getBool());
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Cache") == 0)
		{
	        // A second Cache while the first is still waiting does nothing. Otherwise the _cache
	        // hook runs and update waits until the loader is idle.
	        if(m_wait_cache){
	            return (int)RES.SUCCESS;
	        }
	        _cache();
	        m_wait_cache = true;
	        return (int)RES.SUCCESS;
        }
		return (int)RES.NONE;
	}
		
	/// <summary>
	/// Declaration keywords, each mapped to a variable type; "Vector" is an alias for Vector3.
	/// </summary>
	protected virtual int	execValueCommand(string cmd) {
		if(string.Compare(cmd, "Int") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableInt)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Float") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableFloat)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "String") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableString)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Vector2") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableVector2)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Vector") == 0 || string.Compare(cmd, "Vector3") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableVector3)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Vector4") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableVector4)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "GameObject") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableGameObject)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Model") == 0){
            if(createScriptValue(typeof(ScriptorVariableModel)) == false){
	        	return (int)RES.ERROR;
	        }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Fx") == 0){
            if(createScriptValue(typeof(ScriptorVariableFx)) == false){
	        	return (int)RES.ERROR;
	        }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Image") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableImage)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "CharacterImage") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableCharacterImage)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Label") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableLabel)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Counter") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableCounter)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		else if(string.Compare(cmd, "Window") == 0)
		{
            if(createScriptValue(typeof(ScriptorVariableWindow)) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
		return (int)RES.NONE;
	}
		
	/// <summary>
	/// Dispatch order: built-in commands, then declarations, then a variable named by the cell. The
	/// variable is found with %name% expansion and global fallback and receives the next cell as
	/// its sub-command. NONE means nothing matched.
	/// </summary>
	protected virtual int	execCommand(string cmd) {
        int res = execFunctionCommand(cmd);
    	if(res != (int)RES.NONE){
    		return res;
    	}
    	res = execValueCommand(cmd);
    	if(res != (int)RES.NONE){
    		return res;
    	}
        ScriptorVariableBase val = getValue(cmd);
        if(val != null){
            if(val.execCommand(this, m_script.popString()) == false){
                return (int)RES.ERROR;
            }
            return (int)RES.SUCCESS;
        }
    	return (int)RES.NONE;
	}

    /// <summary>
    /// Scans from the first line for a line that is not ignored and whose first non-empty cell
    /// begins with "[" and equals tgt. That cell's column becomes the indent, and the position
    /// stays on the label line, so update's nextLine continues after it. If nothing matches, the
    /// position goes back to the calling line at column 0 and ERROR is returned.
    /// </summary>
    protected int _jump(string tgt){
        int tmp_pos = m_script.line_pos;
        
        m_script.resetPos();
        while(m_script.isLineEnd() == false){
            if(isIgnoreLine() == false){
                for(int param_pos = 0;param_pos < m_script.getParamCount();param_pos++){
                    m_script.setParamPos(param_pos);
                    string temp = m_script.getString();
                    if(string.IsNullOrEmpty(temp)){
                        continue;
                    }
                    if(temp[0] == '[' && string.Compare(temp, tgt) == 0){
                        m_indent_count = m_script.param_pos;
                        return (int)RES.SUCCESS;
                    }
                    // Only the first non-empty cell of a line can be a label.
                    break;
                }
            }
            m_script.nextLine();
        }
        m_script.setPos(tmp_pos, 0);
        return (int)RES.ERROR;
    }

	/// <summary>
	/// Evaluates this line's condition, then reads the next line's cell at the indent column. The
	/// branch is taken when the result equals true_val: true for IF, false for IFN. When taken, an
	/// empty cell means a one-line body, so the command in the next column runs now with the rest
	/// of that line as its arguments, while "{" opens a block instead. A condition that cannot be
	/// evaluated takes the not-taken path for both IF and IFN.
	/// </summary>
	protected int _if(bool true_val){
        bool cmp_val;
        bool cmp_result = calcBool(out cmp_val);
        m_script.nextLine();
        m_script.setParamPos(m_indent_count);
        if(cmp_result && (cmp_val == true_val)){
            if(string.Empty.CompareTo(m_script.getString()) == 0){
                m_script.popString();
                return execCommand(m_script.popString());
            }else{
                if("{".CompareTo(m_script.getString()) == 0){
                    m_indent_count++;
                }
            }
        }else{
            // Not taken: skip the body, then look at the line after it for ELSE, ELSEIF or
            // ELSEIFN.
            indentSkip();
            int tmp_pos = m_script.line_pos;
            string else_cmd = string.Empty;
            m_script.nextLine();
            m_script.setParamPos(m_indent_count);
            else_cmd = m_script.popString();
            if(else_cmd.CompareTo("ELSE") == 0){
                m_script.nextLine();
                m_script.setParamPos(m_indent_count);
                if(string.Empty.CompareTo(m_script.getString()) == 0){
                    m_script.popString();
                    return execCommand(m_script.popString());
                }else{
                    if("{".CompareTo(m_script.getString()) == 0){
                        m_indent_count++;
                    }
                }
            }else if(else_cmd.CompareTo("ELSEIF") == 0){
                // The ELSEIF line's remaining cells form its condition, which the nested call
                // reads.
                return _if(true);
            }else if(else_cmd.CompareTo("ELSEIFN") == 0){
                return _if(false);
            }else{
                // With no else part, the position returns to the body's last line so that update's
                // nextLine lands just after it.
                m_script.setPos(tmp_pos, m_indent_count);
            }
        }
        return (int)RES.SUCCESS;
	}
	    
    /// <summary>
    /// Evaluates the condition. When it is true, m_lerp_count is raised and a "{" on the next line
    /// opens the block, so update's "}" handling later rewinds to this While line to test again.
    /// When it is false, the body is skipped the same way as a failed IF.
    /// </summary>
    protected int _while() {
        bool cmp_val;
        bool cmp_result = calcBool(out cmp_val);        
        m_script.nextLine();
        m_script.setParamPos(m_indent_count);
        if(cmp_result && (cmp_val != false)){
            m_lerp_count++;
            if("{".CompareTo(m_script.getString()) == 0){
                m_indent_count++;
            }
        }else{
            indentSkip();
        }
        return (int)RES.SUCCESS;
    }
    
    /// <summary>
    /// Replaces this line with the contents of another script file. The line is deleted and the
    /// position stepped back one, so update's nextLine after the suspension leaves it at this
    /// index. onInsertLoadCSV inserts the new text there, and update waits meanwhile because the
    /// queue is not empty.
    /// </summary>
    protected int _Insert(){
        ScriptorVariableString val = popScriptValue<ScriptorVariableString>();
        if(val == null){
            return (int)RES.ERROR;
        }
        m_script.deleteLine(m_script.line_pos);
        m_script.setPos(m_script.line_pos-1, 0);
        m_wait_async_load_list.Add(val.getString());
        ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Script, m_wait_async_load_list[0], m_wait_async_load_list[0], onInsertLoadCSV, this);
        return (int)RES.SUSPENSION;
    }

    /// <summary>
    /// Hook run by the Cache command. The base version does nothing, and its return value is not
    /// used.
    /// </summary>
    protected virtual int _cache(){
        return (int)RES.SUSPENSION;
    }
    
    /// <summary>
    /// Raises the async count before requesting the object so that update waits, and onCreateObject
    /// lowers the count again.
    /// </summary>
    protected virtual void create2DObject(string asset_name, Transform parent, System.Action<GameObject> on_create_func) {
        addWaitAsync();
        UIMgr.create2DAsync(asset_name, parent, on_create_func, this);
    }

    protected virtual void onCreateObject() {
        subWaitAsync();
    }

    /// <summary>
    /// Bits kept in m_flags, set and cleared through Global.setFlags with a value and a mask.
    /// </summary>
    public enum FLAG {
        PLAY        = (1 << 0),
        PAUSE       = (1 << 1),
        AUTODESTROY = (1 << 2),
        SKIP        = (1 << 3),
    }

    /// <summary>
    /// Command results. NONE means the command was not recognised, and SUSPENSION stops the frame's
    /// line run after the current line.
    /// </summary>
    protected enum RES {
        ERROR		= -1,
        NONE		= 0,
        SUCCESS		= 1,
        SUSPENSION	= 2,
    }
    
    /// <summary>
    /// Cell separator for all script text parsed here.
    /// </summary>
    const char SEPARATOR_CHAR = ' ';
    
    
    /// <summary>
    /// Receives true when a script file was loaded and parsed. Receives false when no candidate
    /// loaded or the request was refused.
    /// </summary>
    public delegate void LoadEndFunc(ScriptorBase scriptor, bool b);
    
    public delegate void	EndFunc(ScriptorBase scriptor);

    /// <summary>
    /// Set by start and not read anywhere else in this class.
    /// </summary>
    protected float			m_last_time = 0.0f;
    /// <summary>
    /// Set by end and cleared by start or clear; once it is set, update does nothing.
    /// </summary>
    protected bool			m_is_end = false;
    protected uint			m_flags = 0;
    protected string	    m_name = string.Empty;
    protected CSV			m_script = new CSV();
    protected LoadEndFunc   m_load_end_func = null;
    protected EndFunc		m_end_func = null;

	protected List<ValueItem>					m_value_list = new List<ValueItem>();
    protected List<SignalItem>					m_signal_list = new List<SignalItem>();
    /// <summary>
    /// Values added by Wait whose isWait holds back the line run.
    /// </summary>
    protected List<ScriptorVariableBase>		m_wait_list = new List<ScriptorVariableBase>();
    /// <summary>
    /// Time left on the Wait timer; update subtracts its time argument while the value is above
    /// zero.
    /// </summary>
    protected float								m_wait_time = 0.0f;
    protected bool								m_wait_cache = false;
    /// <summary>
    /// Candidate file names for the pending load, head first.
    /// </summary>
    protected List<string>	                    m_wait_async_load_list = new List<string>();
    protected int								m_wait_async_count = 0;
    protected int								m_indent_count = 0;	// 現行のインデント.
    /// <summary>
    /// Number of While loops entered and not yet rewound at their "}". While it is above zero, each
    /// "}" searches back for a While.
    /// </summary>
    protected int								m_lerp_count = 0;

    /// <summary>
    /// Named variable entry; the list owns val and releases it on removal.
    /// </summary>
    public struct ValueItem {
        public string				name;
        public ScriptorVariableBase val;
    }
    public delegate void SignalFunc(ScriptorBase scriptor);
    
    public struct SignalItem {
        public string		name;
        public SignalFunc	func;
    }
}
