/// <summary>
/// Obfuscated Google Play public key for receipt validation. No key is held, so no receipt
/// validates.
/// </summary>
public class GooglePlayTangle {
	public static byte[] Data() {
		return new byte[0];
	}
}
