/*
 * Captures the screen, shrinks it into a texture, and hides a text save in the low bits of its
 * pixels before writing it out as a PNG; reading reverses this. OnEnterSave must run as a
 * coroutine before SaveToFile, because SaveToFile returns null without the captured screenshot,
 * and OnExitSave frees the capture afterwards. LoadFromFile turns a saved file back into a
 * texture, and LoadDataFromTexture pulls the text out of it, checking it against a stored partial
 * MD5 hash. GetSaveFilePath builds paths under the save folder.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class SaveSystem : MonoBehaviour
{
    /// <summary>
    /// Screen capture shared by OnEnterSave, SaveToFile and OnExitSave; null when none has been
    /// taken or after it has been freed.
    /// </summary>
    Texture2D screenshot = null;


    public Texture2D GetScreenshot()
    {
        return screenshot;
    }

    public IEnumerator OnEnterSave()
    {
        // Waiting for the end of the frame lets ReadPixels copy this frame's finished image rather
        // than a half-drawn one.
        yield return new WaitForEndOfFrame();

        int w = Screen.width;
        int h = Screen.height;
        screenshot = new Texture2D(w, h, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        // Apply uploads the read pixels so the texture can be drawn and packed.
        screenshot.Apply();
    }

    public void OnExitSave()
    {
        Destroy(screenshot);
        screenshot = null;
        System.GC.Collect();
    }

    public Hashtable SaveToFile(string fullPath, string savedata)
    {

        // There is nothing to save without a capture from OnEnterSave.
        if (screenshot == null)
            return null;

        Texture2D tex = new Texture2D(1, 1);

        // PackTextures with a 512 limit shrinks the capture into tex, and rects[0] is its area as
        // fractions of tex.
        Rect[] rects = tex.PackTextures(new [] { screenshot }, 0, 512, false);
        // Worked: with tex 512 wide and a rect width of 1, 512 / 2 gives 256, times 1 floored is
        // 256, and minus one stores 255.
        byte texWidth = (byte)(Mathf.FloorToInt(tex.width / 2 * rects[0].width) - 1);
        byte texHeight = (byte)(Mathf.FloorToInt(tex.height / 2 * rects[0].height) - 1);
        tex.filterMode = FilterMode.Point;
        tex.wrapMode = TextureWrapMode.Clamp;

        byte[] dat = System.Text.Encoding.UTF8.GetBytes(savedata);
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(dat);

        // Each step writes one byte per pixel in row-major order: bytes 0 to 3 hold the data
        // length low byte first, 4 to 11 the first 8 MD5 bytes, 12 and 13 the size bytes, then
        // each data byte XORed with hash[k % 8]. For 300 data bytes the length bytes are 0x2C,
        // 0x01, 0, 0, and the loop runs 314 times, so the image needs at least length + 14 pixels.
        for (int i = 0; i < dat.Length + 14; i++)
        {
            byte p = 0;
            if (i < 4)
                p = (byte)((dat.Length >> (i * 8)) & 0xFF);
            else if (i < 4 + 8)
                p = hash[i - 4];
            else if (i == 4 + 8)
                p = texWidth;
            else if (i == 4 + 8 + 1)
                p = texHeight;
            else
                p = (byte)(dat[i - 4 - 8 - 2] ^ hash[(i - 4 - 8 - 2) % 8]);

            int x = i % tex.width;
            int y = i / tex.width;
            Color32 c = tex.GetPixel(x, y);
            // Clearing the low 3 red, 3 green and 2 blue bits frees 8 bits per pixel, one byte,
            // while changing each colour by at most 7 steps.
            c.r = (byte)((c.r & ~7));
            c.g = (byte)((c.g & ~7));
            c.b = (byte)((c.b & ~3));

            // Worked: p = 0xB5 (10110101) puts 5 in red, 5 in green and 1 in blue, and
            // GetByteDataFromPixel rebuilds 160 + 20 + 1 = 181 = 0xB5.
            c.r = (byte)(c.r + ((p >> 5) & 7));
            c.g = (byte)(c.g + ((p >> 2) & 7));
            c.b = (byte)(c.b + (p & 3));
            tex.SetPixel(x, y, c);
        }
        tex.Apply();


        // PNG is lossless, so the hidden low bits survive the trip through the file.
        byte[] texData = tex.EncodeToPNG();

        if (File.Exists(fullPath))
            File.Delete(fullPath);
        FileStream fStream;

        // The directory part ends at the last "/", so fullPath must contain one; paths from
        // GetSaveFilePath do.
        string dstPath = fullPath.Substring(0, fullPath.LastIndexOf("/"));
        if (!Directory.Exists(dstPath))
            Directory.CreateDirectory(dstPath);

        fStream = new FileStream(fullPath, FileMode.Create);
        fStream.Write(texData, 0, texData.Length);
        fStream.Close();
        fStream.Dispose();

        // The packed texture is returned with the size bytes and is not destroyed here, so the
        // caller owns it.
        var r = new Hashtable();
        r["tex"] = tex;
        r["texWidth"] = texWidth;
        r["texHeight"] = texHeight;

        return r;

    }

    /// <summary>
    /// Reverses the packing in SaveToFile: red's low 3 bits become the top of the byte, green's the
    /// middle 3 and blue's the bottom 2.
    /// </summary>
    private byte GetByteDataFromPixel(Texture2D tex, int x, int y)
    {
        Color32 c = tex.GetPixel(x, y);
        byte r = (byte)(c.r & 7);
        byte g = (byte)(c.g & 7);
        byte b = (byte)(c.b & 3);

        byte p = (byte)((r << 5) + (g << 2) + b);
        return p;
    }

    /// <summary>
    /// Reads the whole file and decodes it, returning null when the file does not exist.
    /// </summary>
    public Texture2D LoadFromFile(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            FileStream fStream = new FileStream(filePath, FileMode.Open);
            byte[] dat = new byte[fStream.Length];
            fStream.Read(dat, 0, (int)fStream.Length);
            fStream.Close();
            fStream.Dispose();

            tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
            // LoadImage resizes the 1x1 placeholder to the image's own size.
            tex.LoadImage(dat);
            tex.filterMode = FilterMode.Point;
            tex.wrapMode = TextureWrapMode.Clamp;
        }
        return tex;

    }

    /// <summary>
    /// Reads the layout written by SaveToFile. Returns null when the stored length does not fit in
    /// the image, or when the first 8 MD5 bytes of the decoded data do not match the stored hash.
    /// </summary>
    public Hashtable LoadDataFromTexture(Texture2D tex)
    {
        byte[] lenFlag = new byte[] { GetByteDataFromPixel(tex, 0, 0), GetByteDataFromPixel(tex, 1, 0), GetByteDataFromPixel(tex, 2, 0), GetByteDataFromPixel(tex, 3, 0) };

        // Rebuilds the little-endian length: the bytes 0x2C, 0x01, 0, 0 give 1 × 256 + 44 = 300.
        int l = lenFlag[3];
        l <<= 8;
        l += lenFlag[2];
        l <<= 8;
        l += lenFlag[1];
        l <<= 8;
        l += lenFlag[0];

        byte[] hash = new byte[] { GetByteDataFromPixel(tex, 4, 0), GetByteDataFromPixel(tex, 5, 0), GetByteDataFromPixel(tex, 6, 0), GetByteDataFromPixel(tex, 7, 0),
                                                    GetByteDataFromPixel(tex, 8, 0), GetByteDataFromPixel(tex, 9, 0), GetByteDataFromPixel(tex, 10, 0), GetByteDataFromPixel(tex, 11, 0)};

        byte texWidth = GetByteDataFromPixel(tex, 12, 0);
        byte texHeight = GetByteDataFromPixel(tex, 13, 0);

        // An image holding no save data can give a huge or negative length.
        if (l < 0 || l > tex.width * tex.height - 14)
            return null;
        byte[] dat = new byte[l];
        for (int i = 0; i < l; i++)
        {
            // Data starts at pixel 14, after the header, in the same row-major order that
            // SaveToFile uses.
            int x = (i + 14) % tex.width;
            int y = (i + 14) / tex.width;
            byte p = GetByteDataFromPixel(tex, x, y);

            // XOR with the same hash byte undoes the masking.
            dat[i] = (byte)(p ^ hash[i % 8]);
        }

        string s = System.Text.Encoding.UTF8.GetString(dat);

        MD5 md5 = MD5.Create();
        byte[] newHash = md5.ComputeHash(dat);

        // Only the 8 stored hash bytes are compared, and any mismatch rejects the load.
        for (int i = 0; i < 8; i++)
        {
            if (hash[i] != newHash[i])
                return null;
        }

        var tt = new Hashtable();
        tt["data"] = s;
        tt["texWidth"] = texWidth;
        tt["texHeight"] = texHeight;

        return tt;

    }

    /// <summary>
    /// Ensures the folder persistentDataPath/save/ exists. A name such as "slot1" gives
    /// .../save/slot1.data, while a null or empty name returns the folder path itself.
    /// </summary>
    public string GetSaveFilePath(string filename)
    {

        string basePath = Application.persistentDataPath;

        string path = basePath + "/save/";

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        if (!string.IsNullOrEmpty(filename))
            return path + filename + ".data";
        else
            return path;
    }
}
