/*
 * Lists hash algorithms and symmetric ciphers by name; in each enum, Unknown is 0 and so is the
 * default value.
 */
namespace ELMEVEX.Cryptography
{
    public enum HashAlgorithmType : int
    {
        Unknown,
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }

    public enum SymmetricAlgorithmType : int
    {
        Unknown,
        AES,
        DES,
        TripleDES,
        Rijndael
    }
}
