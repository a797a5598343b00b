/*
 * A callback that takes a direction flag and a byte buffer, and returns the transformed bytes.
 */
namespace GooglePlayGames.BasicApi
{
	public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
