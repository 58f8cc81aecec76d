/*
 * Checks licence activation end to end: the activation panel opened by scanning a card, the
 * activation files in persistentDataPath, the ActivationTest scene, and the AES and RSA helpers
 * those parts use. Each test drives the program through GameTest's host commands, then reads UI
 * text and the captured console output. Whether a scanned code reached the server is judged by
 * counting the request lines the program printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using PritaDex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RSA = PritaDex.RSA;

public class ActivationTests : GameTest
{
    const string Post = "POST: http://www.activation-server.example:86/products/activateProduct";

    /// <summary>
    /// The activation panel stops Vuforia's object tracker, and closing the panel starts it again;
    /// tests read that state here.
    /// </summary>
    static bool TrackerActive { get { return Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().IsActive; } }

    /// <summary>
    /// Split yields one more piece than there are occurrences; for example, output that holds the
    /// request line twice splits into three pieces, giving 2.
    /// </summary>
    int Posts { get { return Output.Split(Post).Length - 1; } }

    [Fact]
    public void AScannedCodeIsPostedAndTheRefusalShownThenClosingResumesTracking()
    {
        OpenProduct();
        Run("found WeiJia", "frames 60", "found CardWeiJia", "frames 2");
        Assert.True(IsShown("PanelScanActivation(Clone)"));
        Assert.Equal("请扫描激活码", TextOf("Tips"));
        Assert.False(TrackerActive);

        // Neither code leads to a request, and the prompt stays as it was, so the panel refuses
        // these codes without contacting the server.
        Run("qr SHORT-CODE-0123456789", "qr http://example.com/a/long/enough/address/to/pass");
        Assert.Equal(0, Posts);
        Assert.Equal("请扫描激活码", TextOf("Tips"));

        // A GUID-shaped code is posted once, and the server's refusal is shown as the panel's
        // error text.
        Run("qr 0f8e7d6c-5b4a-3928-1706-f5e4d3c2b1a0");
        Assert.Equal(1, Posts);
        Assert.Equal("出错了: 激活码无效", TextOf("Tips"));

        Run("click BtnClose", "frames 1");
        Assert.False(IsShown("PanelScanActivation(Clone)"));
        Assert.True(TrackerActive);
        AssertNoExceptions();
    }

    /// <summary>
    /// Must build the same key the store uses for its files: the device model plus a fixed padding,
    /// cut to at most 32 characters and then UTF-8 encoded.
    /// </summary>
    static byte[] StorePassword()
    {
        string password = SystemInfo.deviceModel + "YOUR_AES_PASSWORD_PADDING";
        return Encoding.UTF8.GetBytes(password.Substring(0, Math.Min(32, password.Length)));
    }

    [Fact]
    public void AStoredActivationThatFailsTheCheckIsDeletedAndResetRemovesTheFiles()
    {
        // The seeded random blob decrypts under the right key but holds no valid activation.
        Directory.CreateDirectory(dataPath);
        string file = Path.Combine(dataPath, "ldCheShen");
        var blob = new byte[128];
        new System.Random(1).NextBytes(blob);
        File.WriteAllBytes(file, AES.AES_Encrypt(blob, StorePassword()));

        // The constructor is not public, so Activator needs nonPublic true; the file is already
        // gone once construction ends.
        var store = (ActivationStore)Activator.CreateInstance(typeof(ActivationStore), true);
        Assert.False(File.Exists(file));
        Assert.False(store.isActivatedForContent(LockedContent.CheShen));
        Assert.False(ActivationStore.Instance.isActivatedForContent(LockedContent.CheShen));

        // One "ld" file is written per LockedContent value, so the ld* check shows that reset
        // removed each one.
        foreach (var name in Enum.GetNames(typeof(LockedContent)))
            File.WriteAllBytes(Path.Combine(dataPath, "ld" + name), new byte[] { 1 });
        ActivationStore.Instance.resetActivation();
        Assert.Empty(Directory.GetFiles(dataPath, "ld*"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheActivationTestScreenShowsTheDeviceIdPostsAndRefusesUnsignedText()
    {
        Run("scene ActivationTest");
        Assert.False(string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Find<InputField>("DeviceIdField").text);

        Run("click BtnRequest");
        Assert.Equal(Post, TextOf("RequestURLText"));
        Assert.Equal(1, Posts);
        Assert.Contains("Error: 激活码无效", Output);

        // Text not signed with the product key decrypts to an empty string rather than throwing.
        Run("type RecievedDat not signed by anybody", "type DecriptedText -", "click BtnDecrypt");
        Assert.Equal("", TextOf("DecriptedText"));
        AssertNoExceptions();
    }

    [Fact]
    public void AesGivesBackWhatItEncryptedOnlyWithTheSamePassword()
    {
        // The length is not a multiple of 16, so padding is exercised.
        byte[] data = Encoding.UTF8.GetBytes("some bytes that are not a multiple of sixteen");
        byte[] password = Encoding.UTF8.GetBytes("a password of thirty-two chars!!");
        byte[] encrypted = AES.AES_Encrypt(data, password);
        // Only the ciphertext's first data.Length bytes are compared, because the ciphertext can
        // be longer than the input.
        Assert.NotEqual(data, encrypted.Take(data.Length).ToArray());
        Assert.Equal(data, AES.AES_Decrypt(encrypted, password));

        byte[] other;
        // A wrong password may either throw on bad padding or return other bytes; both count as a
        // refusal.
        try { other = AES.AES_Decrypt(encrypted, Encoding.UTF8.GetBytes("another password of 32 chars!!!")); }
        catch (CryptographicException) { other = null; }
        Assert.NotEqual(data, other);
    }

    const string Signed = "device 0123456789abcdef";

    /// <summary>A key pair made for this test only; never the product's key.</summary>
    static readonly System.Security.Cryptography.RSA TestKey = System.Security.Cryptography.RSA.Create(1024);

    /// <summary>00 type FF..FF 00 text (pad FFs, or all that fit), raised to the test key's private exponent.</summary>
    static string SignWithTestKey(string text, byte type = 1, int pad = 0)
    {
        var p = TestKey.ExportParameters(true);
        byte[] data = Encoding.UTF8.GetBytes(text);
        // For a 128-byte modulus and the 23-byte Signed text, byte 0 stays 0, the FFs fill bytes
        // 2..103, byte 104 stays 0 and the text fills bytes 105..127; with pad 7, only bytes 2..8
        // get FF.
        var block = new byte[p.Modulus.Length];
        block[1] = type;
        for (int i = 2; i < (pad > 0 ? 2 + pad : block.Length - data.Length - 1); i++) block[i] = 0xFF;
        data.CopyTo(block, block.Length - data.Length);
        var n = new BigInteger(p.Modulus, true, true);
        // Both values are read as unsigned big-endian; raising the block to D is the raw
        // private-key operation, which the public exponent undoes.
        var signed = BigInteger.ModPow(new BigInteger(block, true, true), new BigInteger(p.D, true, true), n);
        return Convert.ToBase64String(signed.ToByteArray(true, true));
    }

    [Fact]
    public void RsaRecoversOnlyWhatTheKeySigned()
    {
        string pem = TestKey.ExportSubjectPublicKeyInfoPem();
        Assert.Equal(Signed, RSA.DecryptedWithPublicPem(SignWithTestKey(Signed), pem));

        var random = new byte[128];
        new System.Random(2).NextBytes(random);
        // Clearing the top two bits keeps the random number below a 1024-bit modulus, so it is a
        // valid input that simply carries no signature.
        random[0] &= 0x3F;
        Assert.Equal("", RSA.DecryptedWithPublicPem(Convert.ToBase64String(random), pem));
        Assert.Equal("", RSA.DecryptedWithPublicPem("not base64 at all!", pem));
        // A type-2 block, a short FF run and output from public-key encryption are all refused, as
        // is invalid base64.
        Assert.Equal("", RSA.DecryptedWithPublicPem(SignWithTestKey(Signed, 2), pem));
        Assert.Equal("", RSA.DecryptedWithPublicPem(SignWithTestKey(Signed, 1, 7), pem));
        Assert.Equal("", RSA.DecryptedWithPublicPem(RSA.EncryptedBase64WithPublicPem(Signed, pem), pem));
    }
}
