/// <summary>
/// Slot kinds stored as int, running from None at 0 to Construction at 8.
/// </summary>
public enum SlotType : int
{
	None = 0,
	Storage = 1,
	Input = 2,
	Output = 3,
	Resource = 4,
	Utility = 5,
	Merchant = 6,
	WorkerTransport = 7,
	Construction = 8
}
