// Stand-in for the achievement plugin's tracked variable: setting Value reports progress for its achievement.
using System;

namespace Achievement {
	public class AchievementVariable<T> {
		string name;
		T value;

		public AchievementVariable(string name) {
			this.name = name;
		}

		public T Value {
			get { return value; }
			set {
				this.value = value;
				AchievementManager.Instance.Report(name, Convert.ToDouble(value), value is int);
			}
		}
	}
}
