
/// <summary>
/// NPCイベント再生用スクリプタ
/// Its lines come from NPCEventMgr (command SetNPCTalk); every command is the plain Scriptor's.
/// </summary>
public class NPCEventScriptor : Scriptor
{
}
