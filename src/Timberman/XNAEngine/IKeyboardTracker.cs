/*
 * Declares input formats and a tracker contract with current and previous text and a read-only
 * field id.
 */
using System;

namespace Timberman.XNAEngine
{
    public enum InputFormat { All, Numeric }   
    public interface IKeyboardTracker { 
        
        String Text { get; set; }

        String PrevText { get; set; }

        Guid TextFieldId { get; }
    }
}
