namespace SPdriver
{
    /// <summary>
    /// SystemParametersInfo actions used by SP3.
    /// </summary>
    public enum SPI : uint
    {
        SPI_SETDOUBLECLKWIDTH = 0x001D,
        SPI_SETDOUBLECLKHEIGHT = 0x001E
    }
}
