/*
 * Scales the attached sprite in Awake so it covers the main camera's view. Once injection calls
 * Construct, it sets the logger's user id, fills a missing USER_ID setting, resolves the UI binder
 * and only then starts the game.
 */
using LogSupport;
using UnityEngine;
using Zenject;

public class AppConfigurator : MonoBehaviour
{
    private DiContainer Container;

    private void Awake()
    {
        SpriteRenderer component = GetComponent<SpriteRenderer>();
        var width = component.sprite.bounds.size.x;
        var height = component.sprite.bounds.size.y;
        var worldScreenHeight = Camera.main.orthographicSize * 2.0;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        var newScale = Vector3.one;
        var vertRatio = (float) (worldScreenHeight / height);
        var horizRatio = (float) (worldScreenWidth / width);
        // The larger ratio wins, so both axes are covered and the other axis is cropped.
        // Orthographic size 5 on a 1920x1080 screen gives a view of 10 by 17.78 world units, so a
        // 10x10 sprite scales by 1.78, not 1.
        if (horizRatio > vertRatio)
        {
            newScale *= horizRatio;
        }
        else
        {
            newScale *= vertRatio;
        }

        transform.localScale = newScale;
    }

    [Inject]
    public void Construct(DiContainer conatiner)
    {
        Container = conatiner;

        var logger = Container.Resolve<LogManager>();
        var userId = Container.Resolve<Engine.Guid.IUserGuidProvider>().getGuid();
        logger.setUserId(userId);

        configureFlashVars();

        // Resolved only for the side effect of creating it; the instance is discarded.
        Container.Resolve<Engine.UIBinder>();
        var game = Container.Resolve<app.IGame>();
        game.start();
    }


    private void configureFlashVars()
    {
        var flashVars = Container.Resolve<FlashVars>();
        if (flashVars.getVar(FlashVars.USER_ID) == null)
        {
            var guidProvider = Container.Resolve<Engine.Guid.IUserGuidProvider>();
            flashVars.setVar(FlashVars.USER_ID, guidProvider.getGuid());
        }
    }
}
