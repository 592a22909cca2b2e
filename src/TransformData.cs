/*
 * Keeps a transform's world position and rotation quaternion as seven floats. They can be stored
 * as XML attributes or as one comma-separated string. ToString and the string constructor read and
 * write the same order: px, py, pz, rx, ry, rz, rw.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Globalization;

public class TransformData
{
	[XmlAttribute ("pX")]
	public float pX;
	[XmlAttribute ("pY")]
	public float pY;
	[XmlAttribute ("pZ")]
	public float pZ;
	
	[XmlAttribute ("rX")]
	public float rX;
	[XmlAttribute ("rY")]
	public float rY;
	[XmlAttribute ("rZ")]
	public float rZ;
	[XmlAttribute ("rW")]
	public float rW;

    public TransformData()
    {

    }

    /// <summary>
    /// Needs at least seven invariant-culture floats. A missing or bad entry throws.
    /// "1,2,3,0,0,0,1" gives position (1,2,3) and the identity rotation.
    /// </summary>
    public TransformData(string s)
    {
        string[] split = s.Split(',');
        pX = float.Parse(split[0], CultureInfo.InvariantCulture);
        pY = float.Parse(split[1], CultureInfo.InvariantCulture);
        pZ = float.Parse(split[2], CultureInfo.InvariantCulture);
        rX = float.Parse(split[3], CultureInfo.InvariantCulture);
        rY = float.Parse(split[4], CultureInfo.InvariantCulture);
        rZ = float.Parse(split[5], CultureInfo.InvariantCulture);
        rW = float.Parse(split[6], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads world-space position and rotation, not local ones.
    /// </summary>
    public TransformData(Transform t)
    {
        pX = t.position.x;
        pY = t.position.y;
        pZ = t.position.z;

        rX = t.rotation.x;
        rY = t.rotation.y;
        rZ = t.rotation.z;
        rW = t.rotation.w;
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", pX, pY, pZ, rX, rY, rZ, rW);
    }

    public Vector3 GetPosition()
    {
        return new Vector3(pX, pY, pZ);
    }

    public Quaternion GetRotation()
    {
        // The four stored components are used as they are, with no normalizing.
        return new Quaternion(rX, rY, rZ, rW);
    }
}
