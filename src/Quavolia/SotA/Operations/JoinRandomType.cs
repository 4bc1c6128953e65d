namespace Quavolia.SotA.Operations
{
    public enum JoinRandomType
    {
        /// <summary>
        /// FillRoom is zero and so the default.
        /// </summary>
        FillRoom,
        SerialMatching, // each room is prefilled before starting a new one
        RandomMatching,
    }
}
