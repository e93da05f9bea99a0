namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    /// @brief
    /// Specifies the fundamental data belonging to a sequence element.
    /// 
    /// An element contains information about a single acquisition frame.
    /// If an element has image data, the element has an interferogram data type.
    /// If an element has MepToolBox matrix data, the element has a double matrix 2D data type.
    /// If an element has ObservationPoints, the element has a frame buffer type.
    public enum ElementDataType
    {
        Missing = 0,
        DoubleMatrix2DType = 1,
        IntMatrix2DType = 2,
        FrameBufferType = 3,
        Blob = 4,
        Image = 5
    }
}
