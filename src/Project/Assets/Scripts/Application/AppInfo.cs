/*
 * Holds fixed app constants; Bootstrap matches FOLDER against scene paths.
 */
using UnityEngine;

namespace App
{
    public class AppInfo
    {
        public const string TITLE = "Sour Towers";
        public const string NAME = "Sour Towers";
        public const string FOLDER = "FullSourJacket";
        public const string NAMESPACE = "com.lorvator.sourtowers";
    }
}
