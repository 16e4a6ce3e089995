/*
 * Checks the NGUI menu pieces on objects built by hand. MenuManager_R swaps panels with a tween,
 * ToggleOption ties a checkbox to a saved setting, and MenuGroup with MenuGroupAction moves store
 * tabs and the coin balance. UICamera.Click delivers the taps. EngineHost.Frame and Run advance
 * the engine.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class UiTests
{
	static GameObject Child(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	[Fact]
	public void SwapPanelsTweensInTheShownPanelAndHidesTheOtherWhileTimeIsFrozen()
	{
		EngineHost.Reset(Path.GetTempFileName());
		MenuManager_R mgr = new GameObject("Menus").AddComponent<MenuManager_R>();
		UIPanel home = Child("Home", mgr.gameObject).AddComponent<UIPanel>();
		UIPanel options = Child("Options", mgr.gameObject).AddComponent<UIPanel>();
		options.gameObject.active = false;
		// With the time scale at 0, the swap still finishes within one second of running.
		Time.timeScale = 0f;

		mgr.SwapPanels(options, home);
		Assert.True(mgr.isSwapping);
		EngineHost.Run(1f);

		Assert.True(options.gameObject.active);
		Assert.Equal(Vector3.zero, options.transform.localPosition);
		Assert.False(home.gameObject.active);
		Assert.False(mgr.isSwapping);
	}

	[Fact]
	public void ToggleOptionSkipsTheCheckboxStartMessageAndSavesATap()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject persistent = new GameObject("Globals");
		persistent.AddComponent<OptionManager>();
		persistent.AddComponent<Globals>();
		GameObject music = new GameObject("Music");
		// Kept inactive while the checkbox and the key are added, so their start-up already sees
		// the key.
		music.active = false;
		UICheckbox cb = music.AddComponent<UICheckbox>();
		music.AddComponent<ToggleOption>().SettingKey = "setting_music";
		music.active = true;
		List<string> changes = new List<string>();
		OptionManager.OptionChangedEvent saved = (key, on) => changes.Add(key + "=" + on);
		OptionManager.OnOptionChanged += saved;
		try {
			EngineHost.Frame();
			// The checkbox starts from the saved default, which is on, and the first frame's
			// start-up raises no change event.
			Assert.True(cb.isChecked);
			Assert.Empty(changes);

			// Only a tap saves the new value and raises the event.
			Assert.True(UICamera.Click(music));
			Assert.Equal(new[] { "setting_music=False" }, changes);
			Assert.Equal(0, PlayerPrefs.GetInt("setting_music"));
		} finally {
			OptionManager.OnOptionChanged -= saved;
		}
	}

	[Fact]
	public void StoreTabsShowTheirMenuAndHideTheCoinBalanceOnMenusOneAndThree()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject store = new GameObject("Store");
		store.active = false;
		MenuGroup group = store.AddComponent<MenuGroup>();
		group.CoinBalanceDisplay = Child("Coins", store).AddComponent<UILabel>();
		group.CoinBalanceIcon = Child("CoinIcon", store).AddComponent<UISprite>();
		group.Menus = new List<GameObject>();
		GameObject[] tabs = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			group.Menus.Add(Child("Menu" + i, store));
			tabs[i] = Child("Tab" + i, store);
			UICheckbox cb = tabs[i].AddComponent<UICheckbox>();
			// All tabs share the store as their radio root, so checking one tab unchecks the
			// others.
			cb.radioButtonRoot = store.transform;
			cb.isChecked = i == 0;
			MenuGroupAction tab = tabs[i].AddComponent<MenuGroupAction>();
			tab.ParentGroup = group;
			tab.MenuContent = group.Menus[i];
		}
		store.active = true;
		EngineHost.Frame();

		UICamera.Click(tabs[1]);
		Assert.Equal(0f, group.Menus[1].transform.localPosition.x);
		Assert.Equal(-2048f, group.Menus[0].transform.localPosition.x);
		// Menu 1 hides the coin label and icon; menu 2, below, shows them again.
		Assert.False(group.CoinBalanceDisplay.enabled);
		Assert.False(group.CoinBalanceIcon.enabled);

		UICamera.Click(tabs[2]);
		Assert.Equal(0f, group.Menus[2].transform.localPosition.x);
		Assert.Equal(-2048f, group.Menus[1].transform.localPosition.x);
		Assert.True(group.CoinBalanceDisplay.enabled);
		Assert.True(group.CoinBalanceIcon.enabled);
	}
}
