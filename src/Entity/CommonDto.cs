namespace Entity
{
    /// <summary>
    /// Flag values shared by several replies.
    /// </summary>
    public class CommonDto
    {
        /// <summary>
        /// A shop item's limit_flag: Enable when its purchase limit is reached.
        /// </summary>
        public enum ManualLimitFlag
        {
            Enable = 1,
        }
    }
}
