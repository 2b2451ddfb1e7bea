/*
 * Maps config element names to the framework base types that add-in classes extend.
 * ComponentCollection stores one ComponentLoader per such base type for a descriptor.
 */
using System;
using System.Collections.Generic;

namespace Pass.AddIn.Framework
{
    internal class ComponentCollection : Dictionary<Type, ComponentLoader>
    {
    }

    internal static class MarkupMapping
    {
        /// <summary>
        /// Lowercase tags for the optional child elements of addin; their order sets the order of
        /// definitions after the addin one. Because ConfigFileInfo takes at most one child per tag,
        /// the collection never receives a duplicate base type key.
        /// </summary>
        public static readonly string[] ComponentTags = { 
            "parser", 
            "customgui", 
            "tagging", 
            "tokencheck", 
            "tools", 
            "externaltools", 
            "translations", 
            "customproperties", 
            "customresource",
            "spelling",
            "exportimport",
            "segmentation",
            "resourcedisplays",
            "events",
            "glossarytranslation"
        };

        /// <summary>
        /// Compared against the lowercased name of the config file's top-level element.
        /// </summary>
        public static readonly string AddInComponent = "addin";

        public static Type GetComponentTypeByTagName(string tag) {
            // Lowercasing lets a tag in any letter case in the config match.
            tag = tag.ToLower();

            if (tag == "addin") {
                return typeof(AddIn);
            } 
            else if (tag == "parser") {
                return typeof(Parser);
            } 
            else if (tag == "customgui") {
                return typeof(CustomGUI);
            } 
            else if (tag == "tagging") {
                return typeof(Tagging);
            } 
            else if (tag == "tokencheck") {
                return typeof(TokenCheck);
            } 
            else if (tag == "tools") {
                return typeof(Tools);
            } 
            else if (tag == "externaltools") {
                return typeof(ExternalTools);
            }
            else if (tag == "translations") {
                return typeof(Translations);
            }
            else if (tag == "customproperties") {
                return typeof(CustomProperties);
            }
            else if (tag == "customresource") {
                return typeof(CustomResource);
            }
            else if (tag == "spelling") {
                return typeof(Spelling);
            }
            else if (tag == "exportimport") {
                return typeof(ExportImport);
            }
            else if (tag == "segmentation") {
                return typeof(Segmentation);
            }
            else if (tag == "resourcedisplays") {
                return typeof(ResourceDisplays);
            }
            else if( tag == "events" ) {
                return typeof( Events );
            }
            else if( tag == "glossarytranslation" ) {
                return typeof( GlossaryTranslation );
            }
            // Names coming from ConfigFileInfo are always addin or one of ComponentTags, so null
            // is returned only for other names.
            return null;
        }
    }
}
