// Stands in for the WellFired plug-in's namespace, which RogueLikeMapHUDWindow and RogueLikeMapResultWindow import but use nothing from.
namespace WellFired { }
