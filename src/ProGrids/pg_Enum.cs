/*
 * Helpers for axis masks and snap unit sizes. The two mask methods remove or keep one vector
 * component chosen by an axis, treating each negative axis like its positive one. SnapUnitValue
 * maps a unit to a scale factor.
 */
using UnityEngine;
using UnityEditor;

namespace ProGrids
{
	public static class pg_Enum
	{
		
		/**
		 * Mask @v against @axis, removing the field associated.
		 */
		public static Vector3 InverseAxisMask(Vector3 v,  Axis axis)
		{
			switch(axis)
			{
				case(Axis.X):
				case(Axis.NegX):
					return Vector3.Scale(v, new Vector3(0,1,1));

				case(Axis.Y):
				case(Axis.NegY):
					return Vector3.Scale(v, new Vector3(1,0,1));
	
				case(Axis.Z):
				case(Axis.NegZ):
					return Vector3.Scale(v, new Vector3(1,1,0));
			}

			return v;
		}

		/// <summary>
		/// Keeps only the component for the axis, so (3,4,5) with Z gives (0,0,5); any other axis
		/// value returns v unchanged.
		/// </summary>
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case(Axis.X):
				case(Axis.NegX):
					return Vector3.Scale(v, new Vector3(1,0,0));

				case(Axis.Y):
				case(Axis.NegY):
					return Vector3.Scale(v, new Vector3(0,1,0));
	
				case(Axis.Z):
				case(Axis.NegZ):
					return Vector3.Scale(v, new Vector3(0,0,1));
			}

			return v;
		}
		

		/// <summary>
		/// Returns a scale factor per unit, with meters as 1 (Foot gives 0.3048); unlisted units
		/// fall back to 1.
		/// </summary>
		public static float SnapUnitValue(SnapUnit su)
		{
			switch(su)
			{
				case (SnapUnit.Meter):		return 1f;
				case (SnapUnit.Centimeter):	return .01f;
				case (SnapUnit.Millimeter):	return .001f;
				case (SnapUnit.Inch):		return .025399987f;
				case (SnapUnit.Foot):		return .3048f;
				case (SnapUnit.Yard):		return .9144f;
				case (SnapUnit.Parsec):		return 5f;
				default:					return 1f;
			}
		}
	}
	
	
}
