namespace ValnoVio.DocumentManagerBase
{
    using System;

    /// <summary>Verschiedene Packages zum Datenaustausch</summary>
    [Flags]
    public enum PackageSize
    {
        /// <summary>Ganzzahliges Vielfaches von 1024 - 8192 Byte</summary>
        _8kb = 0, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 16384 Byte</summary>
        _16kb = 1, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 32768 Byte</summary>
        _32kb = 2, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 65536 Byte</summary>
        _64kb = 3, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 131072 Byte</summary>
        _128kb = 4, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 262144 Byte</summary>
        _256kb = 5, 
        /// <summary>Ganzzahliges Vielfaches von 1024 - 524288 Byte</summary>
        _512kb = 6
    }
}
