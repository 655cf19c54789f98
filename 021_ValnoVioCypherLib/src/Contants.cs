namespace ValnoVio.CypherLib
{
    /// <summary>
    /// ToLower presumably lower-cases input before hashing. Standard leaves it unchanged.
    /// </summary>
    public enum HashingModeEnum { Standard, ToLower }
    public enum SymethricAlgorithmEnum { TripleDES, RC2, Rijndael }
    public enum HashingAlgorithmEnum { MD5, SHA1, SHA256, SHA384, SHA512 }
}
