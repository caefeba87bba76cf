/// <summary>
/// The in-memory stat mask: a battle StatusInfo keeps its stats XORed with a key of its own, so
/// that they do not sit in memory as plain numbers. Mask undoes itself: Mask(Mask(x)) == x.
/// </summary>
public class DataProtector
{
	private readonly int key = new System.Random().Next();

	public int Mask(int value)
	{
		return value ^ key;
	}

	/// <summary>
	/// Only the mantissa bits are masked, so a finite value stays a finite float.
	/// </summary>
	public float Mask(float value)
	{
		return System.BitConverter.Int32BitsToSingle(System.BitConverter.SingleToInt32Bits(value) ^ (key & 0x007FFFFF));
	}
}
