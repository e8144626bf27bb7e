/*
 * Declares task templates: Custom is 0, followed by CraftGalley and three blacksmith templates.
 */
namespace Tasks
{
    public enum TaskTemplateID
    { 
        Custom = 0,
        CraftGalley = 1,
        CraftBlacksmithSimple = 2,
        CraftBlacksmithRepeat = 3,
        CraftBlacksmithLong = 4
    }
}
