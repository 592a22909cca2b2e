// Stand-in for Unity's UI Slider: the value is kept within the limits (and rounded with
// wholeNumbers) as in Unity, and a change raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public class Slider : Behaviour {
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float min = 0f, max = 1f, current;
		bool whole;

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
		public float value { get { return current; } set { Set(value); } }

		void Set(float input) {
			float v = Mathf.Clamp(input, min, max);
			if (whole) {
				v = Mathf.Round(v);
			}
			if (v == current) {
				return;
			}
			current = v;
			onValueChanged.Invoke(v);
		}
	}
}
