/*
 * Declares the church preloader controller, adding nothing to AbstractPreloaderController.
 */
using UnityEngine;

public class ChurchPreloaderController : AbstractPreloaderController
{
}
