using System;

namespace Marmelade.Core
{
    #region Class PPUProperties
    /// <summary>
    /// Exposes only the group title "PPU".
    /// </summary>
    public class PPUProperties : GroupProperties
    {
        public override String GetTitles()
        {
            return "PPU";
        }
    }
    #endregion
}
