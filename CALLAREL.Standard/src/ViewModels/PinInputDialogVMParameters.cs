/*
 * Passes a PIN to a PIN input dialog along with an IsValid flag, which stays false until something
 * sets it.
 */
using System;
using System.Collections.Concurrent;

namespace CALLAREL.Standard.ViewModels
{
    public class PinInputDialogVMParameters
    {
        public String Pin { get; set; }
        public bool IsValid { get; set; }
        public PinInputDialogVMParameters(String pin)
        {
            Pin = pin;
        }
    }
}
