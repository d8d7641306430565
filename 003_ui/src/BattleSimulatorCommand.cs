/*
 * Draws a debug control panel on every OnGUI pass: a boxed column with a heal button and two
 * toggles, plus a toggle at the top right that opens an editable, scrollable log with a save
 * button. The toggles keep their state in private fields and log a message only when that state
 * flips; the heal button only logs. AppendLog builds the text that the log view shows, and the
 * save button passes work to a BattleSimulatorRoot found in the scene. ExecuteInEditMode makes the
 * panel draw in the editor as well.
 */
using UnityEngine;

using System;

[ExecuteInEditMode()]
public class BattleSimulatorCommand : MonoBehaviour {

	public Rect command_box_rect = new Rect (5, 5, 90, 150);
	public Rect heal_button_rect = new Rect (15, 35, 65, 25);
	public Rect muteki_button_rect = new Rect(15, 70, 65, 25);
	public Rect enemy_muteki_button_rect = new Rect(15, 105, 65, 25);
	
	private bool is_muteki = false;
	private bool is_enemy_muteki = false;
	private bool is_visible_log = false;
	
	private Vector2 log_scroll_vec = Vector2.zero;
	private string log_text = string.Empty;
	
	/// <summary>
	/// Each entry gets a trailing newline, so once anything is appended the text ends in a newline;
	/// LogScrollView counts lines on that basis.
	/// </summary>
	public void AppendLog(string log)
	{
		log_text += (log + "\n");
	}
	
	void Start () {
	}
	
	void Update () {
	}

	void OnGUI () {
		GUI.Box (command_box_rect, "Command");
		HealButton();
		MutekiButton();
		EnemyMutekiButton();
		LogScrollView();
	}
	
	//! HPを全て回復
	void HealButton()
	{
		if (GUI.Button (heal_button_rect, "HP回復")) {
			Debug.Log ("Pushed HEAL Button!");
		}
	}
	
	//! プレイヤー無敵処理
	void MutekiButton()
	{
		// GUI.Toggle returns this frame's value, so comparing it with the stored flag logs once
		// per click rather than on every repaint.
		bool new_muteki = GUI.Toggle(muteki_button_rect, is_muteki, "無敵");
		if (is_muteki != new_muteki) {
			Debug.Log("Pushed INVINCIBLE Button!");
			is_muteki = new_muteki;
		}
	}
	
	//! 敵無敵処理
	void EnemyMutekiButton()
	{
		bool new_muteki = GUI.Toggle(enemy_muteki_button_rect, is_enemy_muteki, "敵無敵");
		if (is_enemy_muteki != new_muteki) {
			Debug.Log ("Pushed ENEMY INVINCIBLE Button!");
			is_enemy_muteki = new_muteki;
		}
	}

	void LogScrollView()
	{
		float button_width = 80;
		float button_height = 25;
		Rect log_button_rect = new Rect(Screen.width - button_width, 5, button_width, button_height);
		is_visible_log = GUI.Toggle(log_button_rect, is_visible_log, "ログ画面");
		
		if (false == is_visible_log) {
			return;
		}
		
		// Screen.width and Screen.height are ints, so the division truncates before the float
		// conversion; a 1000x900 screen gives a 666x600 view, recomputed every call so it follows
		// resizes.
		float log_scroll_view_width = Screen.width * 2 / 3;
		float log_scroll_view_height = Screen.height * 2 / 3;
		// Because every entry ends in a newline, the split yields one extra empty piece; "a\nb\n"
		// splits into 3 pieces and counts 2 lines.
		int log_line_num = log_text.Split('\n').Length - 1;
		// The content is never shorter than the view, so a short log still fills it; a longer log
		// grows by one lineHeight per line.
		float area_height = Math.Max(log_scroll_view_height, (GUI.skin.scrollView.lineHeight * log_line_num + 10)); // +10は見栄え用余白
		
		// The content rect is twice the view width, which leaves room to scroll sideways for long
		// lines.
		log_scroll_vec = GUI.BeginScrollView (new Rect(Screen.width - log_scroll_view_width - 5, button_height + 5, log_scroll_view_width, log_scroll_view_height), log_scroll_vec, new Rect(0, 0, log_scroll_view_width * 2, area_height), false, false);
		{
			Rect rect = new Rect(0, 0, log_scroll_view_width * 2, area_height);
			// TextArea returns the edited string, so typing in the view rewrites log_text itself.
			log_text = GUI.TextArea(rect, log_text);
		}
		GUI.EndScrollView();
		
		// The save button copies the log toggle's size and sits 100 pixels to its left.
		Rect save_log_rect = log_button_rect;
		save_log_rect.x -= 100;
		if (GUI.Button(save_log_rect, "ログ保存"))
		{
			// The root is searched for on each click; if the scene has none, the click does
			// nothing.
			BattleSimulatorRoot root = FindObjectOfType(typeof(BattleSimulatorRoot)) as BattleSimulatorRoot;
			if (root)
			{
				root.SaveLog("battle_log.txt");
			}
		}
	}

}
