using System.Linq;
using System.Reflection;
using ui.common;
using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	// The common widgets, built as a screen's prefab holds them (inactive while their fields are filled).
	[Collection("Engine")]
	public class WidgetTests
	{
		static T Widget<T>(Transform parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			T c = go.AddComponent<T>();
			host.Scenes.Fill(c, 0);
			return c;
		}

		static void Set(object obj, string field, object value)
		{
			obj.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(obj, value);
		}

		[Fact]
		public void WidgetsDoWhatTheirCallersAsk()
		{
			World.Reset();
			GameObject screen = new GameObject("screen");
			screen.SetActive(false);
			// list: 10 rows of 100 scrolled in a 250 high view, its scroll bar (250 long) beside it
			DynamicList list = Widget<DynamicList>(screen.transform, "list");
			DynamicListItem row = Widget<DynamicListItem>(list.transform, "row");
			ScrollBar list_bar = list.transform.Find("m_scrollbar").GetComponent<ScrollBar>();
			Widget<Thumb>(list_bar.transform, "thumb");
			Set(list_bar, "m_dir", ScrollBar.DIR.V);
			Set(list_bar, "m_size", new Vector2(0, 250));
			Set(list, "m_size", new Vector2(100, 250));
			Set(list, "m_scroll", CtrlClip.SCROLL.V);
			Set(row, "m_size", new Vector2(100, 100));
			// toggles: three tabs in a group
			ToggleGroup group = Widget<ToggleGroup>(screen.transform, "tabs");
			ToggleObject[] tabs = { Widget<ToggleObject>(group.transform, "a"), Widget<ToggleObject>(group.transform, "b"), Widget<ToggleObject>(group.transform, "c") };
			Set(group, "toggles", tabs);
			// timer: counts 3 seconds down
			Timer timer = Widget<Timer>(screen.transform, "timer");
			// blinking icon: its Animation plays an idle clip when shown, the icon names its blink clip
			GameObject icon = new GameObject("icon");
			icon.transform.parent = screen.transform;
			Animation icon_anim = icon.AddComponent<Animation>();
			icon_anim.clip = new AnimationClip { name = "idle", length = 1f };
			icon_anim.AddClip(new AnimationClip { length = 1f }, "blink_loop");
			UI_Animation blink = icon.AddComponent<UI_Animation>();
			blink.m_name = "blink";
			// motion blur: faded in and out by its control
			MotionBlur motion_blur = screen.AddComponent<MotionBlur>();
			MotionBlurControl blur = screen.AddComponent<MotionBlurControl>();
			Set(blur, "motion_blur", motion_blur);
			screen.SetActive(true);
			list.setItemCount(10);
			DynamicListItem[] rows = list.GetComponentsInChildren<DynamicListItem>();
			Assert.Equal(new[] { 0, 1, 2, 3 }, rows.Select(r => r.index).OrderBy(i => i));	// only the rows in view exist
			list.setItemIndex(5, false);
			Assert.Equal(new[] { 5, 6, 7, 8 }, rows.Select(r => r.index).OrderBy(i => i));
			Assert.Equal(1000f, list_bar.max);								// the list sizes its bar
			Assert.Equal(250f, list_bar.page);
			int moved = 0;
			list_bar.setNotifyEventFunc(b => moved++);
			list_bar.setValue(900);											// kept within max - page, silently
			Assert.Equal(750f, list_bar.val);
			Assert.Equal(-187.5f, list_bar.thumb.transform.localPosition.y, 3);
			list_bar.setValue(400, true);
			Assert.Equal(1, moved);
			list_bar.setRange(0, 100, true);								// a shorter range: page and value shrink with it
			Assert.True(list_bar.page == 100f && list_bar.val == 0f && moved == 2);
			int chosen = -1;
			group.OnGroupStateChangeFunc += (t, i) => chosen = i;
			group.SetToggleState(1, ToggleState.Selected, true);
			Assert.Equal(1, chosen);
			Assert.Equal(1, group.GetSelectedToggleIndex());
			Assert.Equal(ToggleState.Unselected, tabs[0].toggleState);
			tabs[2].gameObject.SendMessage("OnClick");	// a tap on the third tab
			Assert.Equal(2, chosen);
			Assert.Equal(ToggleState.Unselected, tabs[1].toggleState);
			tabs[2].gameObject.SendMessage("OnClick");	// tapping the chosen tab again keeps it chosen
			Assert.Equal(2, group.GetSelectedToggleIndex());

			bool ended = false;
			timer.initialize(3f, 0f, false);
			timer.setNotifyEndFunc(t => ended = true);
			World.Run(1f);
			Assert.Equal(3f, timer.val);			// waits until run
			timer.setRun(true);
			World.Run(1f);
			Assert.InRange(timer.val, 1.9f, 2.1f);
			timer.setTime(10f);						// set back within its range
			Assert.Equal(3f, timer.val);
			World.Run(3.5f);
			Assert.True(ended && timer.val == 0f && !timer.isRun());

			icon.SetActive(false);
			Assert.True(blink.PlayAnimation());		// played while hidden: shown, its blink clip playing
			Assert.True(icon.activeSelf && icon_anim.IsPlaying("blink_loop"));
			blur.StartBlur(1f, 1f);
			World.Run(1.5f);
			blur.EndBlur(1f);
			World.Run(0.5f);
			blur.StartBlur(1f, 1f);					// started again while fading out: stays on
			World.Run(1.5f);
			Assert.True(motion_blur.enabled && motion_blur.blurAmount == 1f);
			BoxCollider box = new GameObject("box").AddComponent<BoxCollider>();
			box.size = new Vector3(100f, 40f, 0f);	// a 100 x 40 box around the origin
			Assert.True(Global.checkInBoxColliderToNGUIScreen(box, new Vector3(45f, -15f, 0f)));
			Assert.False(Global.checkInBoxColliderToNGUIScreen(box, new Vector3(70f, 0f, 0f)));
		}
	}
}
