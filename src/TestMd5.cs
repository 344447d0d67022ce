/*
 * Logs the length of a UTF-8 key, then writes the key bytes followed by a fixed seven-byte array
 * into a ByteBuffer. It logs the ClientSocket.Md5L32 result for that combined array, so the hash
 * covers the key first and the data second.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

public class TestMd5 : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        byte[] key = Encoding.UTF8.GetBytes("SIGN_KEY_PLACEHOLDER");
        Debug.Log("Test key length = " + key.Length);
        
        byte[] data = new byte[] { 
            0x00,
            0x06,
            0x00,
            0x00,
            0x0d,
            0xea,
            0xb3
        };

        var buffer = ByteBuffer.Allocate(data.Length + key.Length);
        buffer.WriteBytes(key);
        buffer.WriteBytes(data);
        var md5 = ClientSocket.Md5L32(buffer.ToArray());
        Debug.Log("Test md5 = " + md5);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
	
}
