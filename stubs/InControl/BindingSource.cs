using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
	public abstract class BindingSource {
		public virtual string Name { get; }
	}
}
