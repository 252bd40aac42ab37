/*
 * Describes a manifest feature entry by name and whether it is required.
 */
namespace VoxelBusters.Utility
{
    public class AndroidManifestGenerator
    {
        #region Types
        public struct Feature
        {
            #region Constructors
            /// <summary>
            /// Calling this() first lets the struct's auto-properties be assigned in the
            /// constructor, as C# requires for structs.
            /// </summary>
            public Feature(string _name, bool _required) : this()
            {
                Name        = _name;
                Required    = _required;
            }
            #endregion

            #region Properties

            public string Name {
                get;
                private set;
            }
            
            public bool Required {
                get;
                private set;
            }
            #endregion
        }
        #endregion
    }
}
