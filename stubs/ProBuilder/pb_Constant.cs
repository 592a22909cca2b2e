// Stand-in for ProBuilder's pb_Constant: the default face material, a blank placeholder.
using UnityEngine;

namespace ProBuilder2.Common {
	public static class pb_Constant {
		static Material defaultMaterial;

		public static Material DefaultMaterial {
			get { return defaultMaterial ?? (defaultMaterial = new Material((Shader)null)); }
		}
	}
}
