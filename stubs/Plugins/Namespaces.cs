/*
 * Namespaces that game files import without using anything from them (the packages that once filled them are not
 * part of this project): TH20 and TH20.Social (TutorialManager), Attachments (SplashScreen, SeasonCompletedPopup,
 * StoreMenu). A namespace only exists for another assembly through a type in it, hence one empty internal marker
 * class in each.
 */
namespace TH20 { internal static class NamespaceMarker { } }
namespace TH20.Social { internal static class NamespaceMarker { } }
namespace Attachments { internal static class NamespaceMarker { } }
