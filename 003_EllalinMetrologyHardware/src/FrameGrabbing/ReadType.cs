/*
 * Lists the ways a frame can be read.
 */
using System;
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public enum ReadType
    {
        /// <summary>
        /// Undefined gets the implicit 0, and the others follow as 1, 2 and 3.
        /// </summary>
        Undefined,
        Buffer = 1,
        Latest,
        Grabbed
    }
}
