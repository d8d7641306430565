/*
 * Switches a sprite between two sprite names, and a set of labels between two colors, whenever
 * widgetState is assigned. Awake falls back to every active child UILabel when no labels were
 * assigned, then applies the Enabled look.
 */
namespace ui.common
{
    using UnityEngine;

    public class SpriteLabelColorChange : INSMonoBehaviour
    {
        [SerializeField]
        private UISprite targetSprite;
        [SerializeField]
        private string enabledSpriteName;
        [SerializeField]
        private string disabledSpriteName;
        [SerializeField]
        private UILabel[] targetLabels;
        [SerializeField]
        private Color enabledColor;
        [SerializeField]
        private Color disabledColor;
        /// <summary>
        /// When false, label effect colors are left untouched in both states.
        /// </summary>
        [SerializeField]
        private bool enableLabelEffect;
        [SerializeField]
        private Color enabledEffectColor;
        [SerializeField]
        private Color disabledEffectColor;
        private WidgetState widgetState_;

        public SpriteLabelColorChange()
        {
        }

        private void Awake()
        {
            if ((this.targetLabels == null) || (this.targetLabels.Length == 0))
            {
                this.targetLabels = base.GetComponentsInChildren<UILabel>();
            }
            this.widgetState = WidgetState.Enabled;
        }

        /// <summary>
        /// Only Enabled and Disabled change anything; any other state leaves the sprite and labels
        /// as they are.
        /// </summary>
        private void ChangeDisplay(WidgetState state)
        {
            switch (state)
            {
                case WidgetState.Enabled:
                    this.targetSprite.spriteName = this.enabledSpriteName;
                    foreach (UILabel label in this.targetLabels)
                    {
                        label.color = this.enabledColor;
                        if (this.enableLabelEffect)
                        {
                            label.effectColor = this.enabledEffectColor;
                        }
                    }
                    break;
                case WidgetState.Disabled:
                    this.targetSprite.spriteName = this.disabledSpriteName;
                    foreach (UILabel label2 in this.targetLabels)
                    {
                        label2.color = this.disabledColor;
                        if (this.enableLabelEffect)
                        {
                            label2.effectColor = this.disabledEffectColor;
                        }
                    }
                    break;
            }
        }

        // properties
        public WidgetState widgetState
        {
            get
            {
                return this.widgetState_;
            }
            // Every assignment reapplies the look, even when the state is unchanged, so assigning
            // the same value again restores colors changed elsewhere.
            set
            {
                this.widgetState_ = value;
                this.ChangeDisplay(this.widgetState_);
                return;
            }
        }
    }
}
