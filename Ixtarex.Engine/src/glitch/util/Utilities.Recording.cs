namespace glitch.util
{
    public enum E_VIDEO_CAPTURE_OUTPUT_MODE
    {
        EVCOM_IMAGES,
        EVCOM_MOV,
        EVCOM_AVI,
        /// <summary>
        /// Equals 3, the number of output modes, as long as it stays last.
        /// </summary>
        EVCOM_COUNT
    }

    public enum E_VIDEO_CAPTURE_VIDEO_ENCODER
    {
        EVCVE_H264,
        EVCVE_PHOTO_JPEG,
        EVCVE_PRORES_PROXY,
        EVCVE_PRORES,
        EVCVE_PRORES_LT,
        EVCVE_PRORES_HQ,
        /// <summary>
        /// Equals 6, the number of encoders, as long as it stays last.
        /// </summary>
        EVCVE_COUNT
    }
}
