/*
 * Write-only settings for frame-based and time-based start and repeat of execution, plus read
 * access to the ExecuteHandler they configure.
 */
using UnityEngine;

namespace Fungus
{
    public interface IExecuteHandlerConfigurator
	{
        // Public "Set" properties, for use in scripting waits/repeats
        int UpdateExecuteStartOnFrame { set; }
        int UpdateExecuteRepeatFrequency { set; }
        bool UpdateExecuteRepeat { set; }
        
        float TimeExecuteStartAfter { set; }
        float TimeExecuteRepeatFrequency { set; }
        bool TimeExecuteRepeat { set; }

        ExecuteHandler Component { get; }
    }
}
