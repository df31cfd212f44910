/*
 * Shop tutorial step whose text uses the key tutorial.step.shopView. It keeps the inherited Init
 * and overrides Continue to always return null.
 */
using drataVio.core.caching;
using drataVio.models;

namespace drataVio.tutorial
{
    public class ShopHint : ATutorialStep
    {
        public static string stepName = "shop";

        public ShopHint()
        {
            _name = stepName;
            _text = Models.i18n.Get("tutorial.step.shopView");
        }

        public override ATutorialStep Continue() => null;
    }
} 
