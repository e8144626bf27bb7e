/*
 * Declares HoverableID, an enum with no named values, so its only value here is the default zero.
 */
namespace Hoverable {
    public enum HoverableID {
    }
}
