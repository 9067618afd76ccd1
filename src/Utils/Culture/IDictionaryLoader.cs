/*
 * Interface for building a two-level string lookup from a path.
 */
using System.Collections.Generic;

namespace Utils.Culture
{
    public interface IDictionaryLoader
    {
        #region Public methods
        /// <summary>
        /// The outer key selects an inner map of string keys to string values.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> Create(string path);
        #endregion
    }
}
