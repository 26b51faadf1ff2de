/*
 * Carries one settable flag, RestoreFormattedTextMode, and RestoreNeeded simply returns that
 * flag's value.
 */
namespace TORDALOR.DMOManagement.Operations
{
    public class SavedDMOOptions
    {
        // RestoreFormattedTextMode
        // ---
        public bool RestoreFormattedTextMode { get; set; }

        // Methods
        // ---

        public bool RestoreNeeded()
        {
            return RestoreFormattedTextMode;
        }
    }
}
