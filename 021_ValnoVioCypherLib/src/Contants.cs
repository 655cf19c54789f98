namespace ValnoVio.CypherLib
{
    /// <summary>
    /// ToLower presumably lower-cases input before hashing. Standard leaves it unchanged.
    /// Original (BusinessLayerBase User) and REHASH (eCLib UserFactory) are the callers' defaults;
    /// Hashing lower-cases only for ToLower, so both hash the text unchanged like Standard.
    /// </summary>
    public enum HashingModeEnum { Standard, ToLower, Original, REHASH }
    public enum SymethricAlgorithmEnum { TripleDES, RC2, Rijndael }
    public enum HashingAlgorithmEnum { MD5, SHA1, SHA256, SHA384, SHA512, SHA512Managed = SHA512 }
}
