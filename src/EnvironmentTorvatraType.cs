/// <summary>
/// DMM環境種別.
/// </summary>
[System.Serializable]
public enum EnvironmentTorvatraType
{
    Development = 0,
        /// <summary>
        /// Members after Development count up implicitly from 0, so SandboxNormal is 1 and
        /// ProductionAdult is 4.
        /// </summary>
        SandboxNormal,
        SandboxAdult,
        ProductionNormal,
        ProductionAdult,
}
