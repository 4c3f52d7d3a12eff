/*
 * Shows a quest step's pages one at a time. Open keeps the callback, starts at page 0, shows the
 * box with the step title and draws the first page. NextButton is hooked to Next only while the
 * box is enabled. Each tap draws the next page; after the last page it hides the box, clears the
 * centre and calls the callback. ShowPage removes the speaker prefix and the object mark, updates
 * the centre from the mark, then runs the action keyed by that page's index, if any. Quest,
 * QuestStep and Pages must be set before Open; Actions may be null.
 */
using System;
using System.Collections.Generic;
using Tree.Code.Tasks;
using UnityEngine;

namespace Tree.Tasks {
    /// <summary>
    /// Shows a quest step's pages one at a time; a tap shows the next. A page may begin with
    /// ">>Name^ " (who speaks) and end with "*Name" (that object shown in the centre) or "*" (the
    /// centre cleared).
    /// </summary>
    public class DialogBox : MonoBehaviour {
        public QuestDef Quest;
        public QuestStepDef QuestStep;
        public string[] Pages;
        public Dictionary<int, Action<QuestDef>> Actions;

        public tk2dTextMesh TitleText;
        public tk2dTextMesh SpeakerText;
        public tk2dTextMesh PageText;
        public tk2dUIItem NextButton;

        private int _page;
        private Action _onClosed;

        void OnEnable() {
            NextButton.OnClick += Next;
        }

        void OnDisable() {
            NextButton.OnClick -= Next;
        }

        public void Open(Action onClosed) {
            _onClosed = onClosed;
            _page = 0;
            gameObject.SetActive(true);
            TitleText.text = QuestStep.LocalizedTitle;
            ShowPage();
        }

        void Next() {
            if (++_page < Pages.Length) {
                ShowPage();
                return;
            }
            gameObject.SetActive(false);
            Quest.AttachQuestObjectsToCenter();
            _onClosed();
        }

        void ShowPage() {
            var text = Pages[_page];
            var speaker = "";
            if (text.StartsWith(">>")) {
                var end = text.IndexOf('^');
                // ">>Blackie^ Hi" gives speaker "Blackie" and text "Hi".
                speaker = text.Substring(2, end - 2);
                text = text.Substring(end + 1).TrimStart();
            }
            // Only the last '*' marks an object: "a*b *Basket" shows "a*b" and puts Basket in the
            // centre.
            var mark = text.LastIndexOf('*');
            if (mark >= 0) {
                var objectName = text.Substring(mark + 1).Trim();
                text = text.Substring(0, mark).TrimEnd();
                if (objectName.Length > 0) {
                    Quest.AttachQuestObjectsToCenter(objectName);
                } else {
                    Quest.AttachQuestObjectsToCenter();
                }
            }
            SpeakerText.text = speaker;
            PageText.text = text;

            if (Actions != null && Actions.TryGetValue(_page, out var action)) {
                action(Quest);
            }
        }
    }
}
