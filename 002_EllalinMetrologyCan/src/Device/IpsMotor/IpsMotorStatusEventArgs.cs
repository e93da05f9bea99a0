/*
 * Event arguments that carry an IpsMotorStatus, built either from a raw 32-bit status word or from
 * an existing status object.
 */
namespace Ellalin.Metrology.Can.Device.IpsMotor
{
    using System;

    public class IpsMotorStatusEventArgs : EventArgs
    {
        private IpsMotorStatus m_StatusWord;

        public IpsMotorStatusEventArgs(System.Int32 statusWord)
        {
            // Wraps the raw integer, so handlers get the status type from either constructor.
            m_StatusWord = new IpsMotorStatus(statusWord);
        }

        public IpsMotorStatusEventArgs(IpsMotorStatus statusWord)
        {
            m_StatusWord = statusWord;
        }

        public IpsMotorStatus StatusWord
        {
            get
            {
                return m_StatusWord;                
            }
        }
    }
}
