/*
 * Stand-in for the SPIIPLUSCOM450Lib COM type library of the motion controller: the Channel
 * interface of the ChannelClass coclass, which adds the controller's events to IChannel. Each
 * event passes the bit mask of the axes (or program buffers) it concerns.
 */
namespace SPIIPLUSCOM450Lib
{
    public delegate void ChannelEventHandler(int Param);

    public interface Channel : IChannel
    {
        event ChannelEventHandler MOTIONFAILURE;
        event ChannelEventHandler MOTORFAILURE;
        event ChannelEventHandler MOTIONSTART;
        event ChannelEventHandler LOGICALMOTIONEND;
        event ChannelEventHandler PHYSICALMOTIONEND;
        event ChannelEventHandler PROGRAMEND;
    }
}
