/*
 * Applies Harmony patches at startup: the attribute-marked classes through PatchAll, plus a manual
 * prefix on the message-click handler. A game component keeps a static flag that is true between a
 * right mouse press and the next mouse release. The letter-removal prefix and the message-click
 * prefix read that flag to decide whether the game's own logic runs. The letter prefix also clears
 * the flag after a bulk removal.
 */
using UnityEngine;
using HarmonyLib;
using Verse;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace LetterLockMod
{
    // 模组主体
    [StaticConstructorOnStartup]
    public static class LetterLockMod
    {
        static LetterLockMod()
        {
            var harmony = new Harmony("com.yourname.letterlockmod");
            harmony.PatchAll();

            // 拦截消息点击
            var notifyClick = AccessTools.Method(typeof(Messages), "Notify_MessageClick");
            
            // AccessTools.Method yields null when the method is not found, so the patch is skipped
            // instead of throwing.
            if (notifyClick != null)
            {
                harmony.Patch(original: notifyClick,
                              prefix: new HarmonyMethod(typeof(Patch_Messages_Click),
                                                        nameof(Patch_Messages_Click.Prefix)));
            }
        }
    }

    // GameComponent用于OnGUI检测右键状态
    public class LetterLockGameComponent : GameComponent
    {
        public static bool rightClickFlag = false;

        public LetterLockGameComponent(Game game) { }

        public override void GameComponentOnGUI()
        {
            Event e = Event.current;
            if (e == null) return;

            if (e.type == EventType.MouseDown && e.button == 1)
            {
                rightClickFlag = true;
            }
            // Any button's release clears the flag, not only the right button's.
            if (e.type == EventType.MouseUp)
            {
                rightClickFlag = false;
            }
        }
    }

    // 右键删除信件时，连同其之前的信件一并删除；其他删除被阻止
    [HarmonyPatch(typeof(LetterStack), nameof(LetterStack.RemoveLetter))]
    public static class Patch_LetterStack_RemoveLetter
    {
        static FieldInfo lettersField = AccessTools.Field(typeof(LetterStack), "letters");
        /// <summary>
        /// Guards re-entry, because each RemoveLetter call made inside the loop passes through this
        /// prefix again.
        /// </summary>
        static bool isBulkRemoving = false;

        // Prefix判断
        public static bool Prefix(LetterStack __instance, Letter let)
        {
            // 如果处于内部批量调用状态，直接执行原始逻辑
            if (isBulkRemoving)
                return true;

            // Returning false skips the original method, so without a right-click the letter
            // stays.
            if (!LetterLockGameComponent.rightClickFlag)
                return false;

            try
            {
                isBulkRemoving = true;

                var letters = lettersField.GetValue(__instance) as List<Letter>;
                // The early returns still run the finally block, then let the original removal
                // proceed.
                if (letters == null) return true;

                int startIndex = letters.IndexOf(let);
                if (startIndex < 0) return true;

                // Descending order keeps the lower indices valid after each removal; for example,
                // clicking index 2 removes indices 2, 1 and 0.
                for (int i = startIndex; i >= 0; i--)
                {
                    if (i < letters.Count)
                    {
                        var curLetter = letters[i];
                        if (curLetter != null)
                            __instance.RemoveLetter(curLetter);
                    }
                }
            }
            finally
            {
                isBulkRemoving = false;
                // A later removal needs a fresh right press.
                LetterLockGameComponent.rightClickFlag = false; // 清空状态
            }

            return false; // 执行完自己逻辑后，阻止原始逻辑执行
        }
    }

    // 阻碍跳转逻辑
    public static class Patch_Messages_Click
    {
        public static bool Prefix()
        {
            // Message clicks are dropped unless the right button is held.
            if (!LetterLockGameComponent.rightClickFlag)
                return false;
            else
                return true;
        }
    }

    // 当游戏进程刚刚建立时加载GameComponent
    [HarmonyPatch(typeof(Game), nameof(Game.InitNewGame))]
    public static class Patch_GameInit
    {
        public static void Postfix(Game __instance)
        {
            if (Current.Game != null)
            {
                Current.Game.components.Add(new LetterLockGameComponent(Current.Game));
            }
        }
    }
}
