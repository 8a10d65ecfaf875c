/// <summary>
/// Obfuscated Apple root certificate for receipt validation. No certificate is held, so no receipt
/// validates.
/// </summary>
public class AppleTangle {
	public static byte[] Data() {
		return new byte[0];
	}
}
