namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Cipher text with the IV (salt) it was encrypted with.
/// </summary>
internal record EncryptedStringStorage(byte[] EncryptedBytes, byte[] Salt);
