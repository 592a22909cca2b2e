/// <summary>
/// Serializable snapshot of an access point that copies its index and access type.
/// </summary>
public class AccessPointData {
    public int index;
    public AccessType accessType;

    public AccessPointData () { }
    public AccessPointData (AccessPoint pop) {
		index = pop.index;
		accessType = pop.accessType;
	}
}
