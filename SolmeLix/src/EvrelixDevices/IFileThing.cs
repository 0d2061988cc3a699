/*
 * Saves to a path, saves a 2-D byte array, or saves bytes together with a checksum string.
 */
namespace SolmeLix.EvrelixDevices
{
    public interface IFileThing
    {
        void SaveFile(string path);
        void SaveBytes(byte[,] data);
        void SaveBytes(byte[] data, string checksum);
    }
}
