/*
 * Input viewer with no actions: each read of UserInputActionArray returns a new empty array.
 */
using UnityEngine;
using Seldalia.AppCommon.System;

namespace Seldalia.AppCommon.UserInput
{
    public class DeactiveInputViewer : ABaseUserInputViewer
    {
        /// <summary>
        /// UserInputActionの配列プロパティ
        /// </summary>
        public override UserInputAction[] UserInputActionArray => new UserInputAction[0];

    }
}
