// Small builders the scenes share: objects, labels, sprites, buttons (with box colliders), checkboxes and panels.
using UnityEngine;

namespace Example {
	public static class Ui {
		public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
			GameObject g = new GameObject(name);
			g.transform.parent = parent;
			g.transform.localPosition = new Vector3(x, y, z);
			return g;
		}

		public static UILabel Label(string name, Transform parent, string text, float x = 0, float y = 0) {
			UILabel l = Obj(name, parent, x, y).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		public static UISprite Sprite(string name, Transform parent, string sprite, float x = 0, float y = 0) {
			UISprite s = Obj(name, parent, x, y).AddComponent<UISprite>();
			s.spriteName = sprite;
			return s;
		}

		// An image button: its sprite is "btn_" and its name in lower case.
		public static GameObject Button(string name, Transform parent, float x = 0, float y = 0) {
			GameObject g = Sprite(name, parent, "btn_" + name.ToLower(), x, y).gameObject;
			g.AddComponent<BoxCollider>().size = new Vector3(200, 60, 1);
			g.AddComponent<UIButton>();
			return g;
		}

		public static UICheckbox Checkbox(string name, Transform parent, float x, float y, bool on = false, Transform radioRoot = null) {
			UICheckbox c = Button(name, parent, x, y).AddComponent<UICheckbox>();
			c.radioButtonRoot = radioRoot;
			c.isChecked = on;
			return c;
		}

		// A panel starts hidden; the menu manager shows it.
		public static GameObject Panel(string name, Transform parent) {
			GameObject g = Obj(name, parent, 0, 1500);
			g.AddComponent<UIPanel>();
			g.active = false;
			return g;
		}
	}
}
