/*
 * Runs visual effects for UI images, texts, sprites, game objects, cameras and scroll views, some
 * as instant changes and most as coroutines started on this component. Each public effect method
 * only calls StartCoroutine and returns at once, so the effect plays over later frames and stops
 * if this component is disabled or destroyed. The injected StateManager is the one shared state:
 * blink, flash and glow loops wait frame by frame while its gameState is not the wanted state, and
 * shakes end once it reads paused. Some sequences signal when they finish, through SendMessage on
 * a reporter object or through an Action callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Template.Helpers
{
    public class AnimHelper : MonoBehaviour
    {
        /// <summary>
        /// Filled by Zenject through Construct; the blink, flash and glow loops test it for null,
        /// so they just wait when injection has not happened.
        /// </summary>
        private StateManager stateManager;

        /// <summary>
        /// Zenject calls this injection method when it builds or injects the object, before the
        /// effect methods are used in a bound scene.
        /// </summary>
        [Inject]
        public void Construct(StateManager stateManager)
        {
            this.stateManager = stateManager;
        }
        #region Sprite

        /// <summary>
        /// Keeps the RGB channels and sets alpha to exactly 0 or 1, so any partial alpha left by a
        /// fade is overwritten; a null image is ignored.
        /// </summary>
        public void TransparentImage(Image image, bool transparent)
        {
            if (image != null)
                image.color = new Color(image.color.r, image.color.g, image.color.b, transparent ? 0.0f : 1.0f);
        }

        public void TransparentSprite(SpriteRenderer spriteRend, bool transparent)
        {
            if (spriteRend != null)
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, transparent ? 0.0f : 1.0f);
        }

        /// <summary>
        /// Uses Unity's bool conversion on each item, which skips both null and destroyed renderers
        /// in the list.
        /// </summary>
        public void TransparentSprites(List<SpriteRenderer> spriteRendList, bool transparent)
        {
            foreach (var item in spriteRendList)
            {
                if (item)
                    item.color = new Color(item.color.r, item.color.g, item.color.b, transparent ? 0.0f : 1.0f);
            }
        }

        public void TransparentText(Text text, bool transparent)
        {
            if (text != null)
                text.color = new Color(text.color.r, text.color.g, text.color.b, transparent ? 0.0f : 1.0f);
        }

        public void TransparentText(TextMeshProUGUI text, bool transparent)
        {
            if (text != null)
                text.color = new Color(text.color.r, text.color.g, text.color.b, transparent ? 0.0f : 1.0f);
        }

        /// <summary>
        /// A null value leaves the current text unchanged instead of writing an empty string.
        /// </summary>
        public void UpdateText(Text _text, object value)
        {
            if (_text == null || value == null)
                return;

            _text.text = value.ToString();
        }

        /// <summary>
        /// Concatenates the two ToString results with no separator; for example prefix "x" and
        /// value 3 give "x3".
        /// </summary>
        public void UpdateText(Text _text, object prefix, object value)
        {
            if (_text == null || prefix == null || value == null)
                return;

            _text.text = prefix.ToString() + value.ToString();
        }
        #endregion
        #region Animations

        #region Blink

        public void BlinkGO(float delay, GameObject go, int times, float delayInterval)
        {
            StartCoroutine(BlinkGOSeq(delay, go, times, delayInterval));
        }

        /// <summary>
        /// The first toggle hides the object because blink starts true. With times 4 the object
        /// goes off, on, off, on and ends active. Odd counts end inactive.
        /// </summary>
        IEnumerator BlinkGOSeq(float delay, GameObject go, int times, float delayInterval)
        {
            yield return new WaitForSeconds(delay);
            var blink = true;
            var count = 0;
            while (go != null && count < times)
            {
                // Outside inGame nothing toggles and count does not grow, so the sequence holds
                // here one frame at a time until play resumes.
                if (stateManager != null && stateManager.gameState == GameState.inGame)
                {
                    go.SetActive(blink = !blink);
                    yield return new WaitForSeconds(delayInterval);
                    count++;
                }
                // Runs after each counted toggle as well, so every step lasts delayInterval plus
                // one frame.
                yield return null;
            }
        }

        public void BlinkSprites(float delay, List<SpriteRenderer> spriteRnds, int times, float delayInterval)
        {
            StartCoroutine(BlinkSpritesSeq(delay, spriteRnds, times, delayInterval));
        }

        /// <summary>
        /// Toggles the enabled flag of every renderer together, starting with disabled. A null
        /// entry is skipped, but the list itself must stay non-null for the loop to run.
        /// </summary>
        IEnumerator BlinkSpritesSeq(float delay, List<SpriteRenderer> spriteRnds, int times, float delayInterval)
        {
            yield return new WaitForSeconds(delay);
            var blink = true;
            var count = 0;
            while (spriteRnds != null && count < times)
            {
                if (stateManager != null && stateManager.gameState == GameState.inGame)
                {
                    blink = !blink;
                    foreach (var spriteRnd in spriteRnds)
                    {
                        if (spriteRnd != null)
                            spriteRnd.enabled = blink;
                    }
                    yield return new WaitForSeconds(delayInterval);
                    count++;
                }
                yield return null;
            }
        }

        public void FlashFocusSprite(float delay, Image image, int times, float delayInterval, Color focusColor)
        {
            StartCoroutine(FlashFocusSpriteSeq(delay, image, times, delayInterval, focusColor));
        }

        /// <summary>
        /// The colour read before the loop is the one restored on every other step. The first
        /// toggle sets focusOn to false, so the first step shows the starting colour and the second
        /// shows focusColor; with times 3 the image goes start, focus, start.
        /// </summary>
        IEnumerator FlashFocusSpriteSeq(float delay, Image image, int times, float delayInterval, Color focusColor)
        {
            yield return new WaitForSeconds(delay);
            var focusOn = true;
            var count = 0;
            var startingColor = image.color;
            while (image != null && count < times)
            {
                if (stateManager != null && stateManager.gameState == GameState.inGame)
                {
                    image.color = (focusOn = !focusOn) ? focusColor : startingColor;
                    yield return new WaitForSeconds(delayInterval);
                    count++;
                }
                yield return null;
            }
        }

        public void FlashSecondSprite(Image image, Sprite flashSprite, float startDelay, int times, float delayInterval, float endDelay, List<GameState> activeGameStates, 
            GameObject reporter, string messageMethod)
        {
            StartCoroutine(FlashSecondSpriteSeq(image, flashSprite, startDelay, times, delayInterval, endDelay, activeGameStates, 
                reporter, messageMethod));
        }

        /// <summary>
        /// Unlike the other flash loops, this one runs in any state listed in activeGameStates
        /// rather than only inGame.
        /// </summary>
        IEnumerator FlashSecondSpriteSeq(Image image, Sprite flashSprite, float startDelay, int times, float delayInterval, float endDelay, 
            List<GameState> activeGameStates, GameObject reporter, string messageMethod)
        {
            yield return new WaitForSeconds(startDelay);
            var startingSprite = image.sprite;
            var flashOn = true;
            var count = 0;
            while (image != null && count < times)
            {
                // activeGameStates must not be null, since Contains is called on it every frame.
                if (stateManager != null && activeGameStates.Contains(stateManager.gameState))
                {
                    // flashOn starts true, so the first step shows flashSprite and steps then
                    // alternate; an even times value ends on the starting sprite.
                    image.sprite = (flashOn) ? flashSprite : startingSprite;
                    yield return new WaitForSeconds(delayInterval);
                    flashOn = !flashOn;
                    count++;
                }
                yield return null;
            }

            yield return new WaitForSeconds(endDelay);

            // The message is sent with true as its argument, and only if the reporter is active in
            // the hierarchy at that moment; otherwise nothing is reported.
            if (reporter != null && !Tools.IsNullOrEmpty(messageMethod) && reporter.activeInHierarchy)  
                reporter.SendMessage(messageMethod, true);
        }

        public void FlashGOIn(GameObject go, float duration, float step)
        {
            StartCoroutine(FlashGOSeq(go, duration, step));

        }

        /// <summary>
        /// Each wait is the running total rather than step, so pauses grow. With duration 1 and
        /// step 0.25 the object goes off for 0.25 s, on for 0.5 s, off for 0.75 s, on for 1 s, then
        /// stops active after 2.5 s.
        /// </summary>
        private IEnumerator FlashGOSeq(GameObject go, float duration, float step)
        {
            float flashDelay = 0f;
            while (flashDelay < duration)
            {
                go.SetActive(false);
                flashDelay += step;
                yield return new WaitForSeconds(flashDelay);
                go.SetActive(true);
                flashDelay += step;
                yield return new WaitForSeconds(flashDelay);
            }
        }

        public void FlashGOOut(GameObject go, float duration, float step)
        {
            StartCoroutine(FlashGOOutSeq(go, duration, step));
        }

        /// <summary>
        /// Counts duration down by step before each wait, so pauses shrink. With duration 1 and
        /// step 0.25 the waits are 0.75, 0.5, 0.25 and 0 s, and the object ends inactive.
        /// </summary>
        private IEnumerator FlashGOOutSeq(GameObject go, float duration, float step)
        {
            while (duration > 0f)
            {
                go.SetActive(true);
                duration -= step;
                yield return new WaitForSeconds(duration);
                go.SetActive(false);
                duration -= step;
                yield return new WaitForSeconds(duration);
            }
        }
        #endregion
        #region Text

        public void TypeText(Text text, string message, float startDelay, float letterPause)
        {
            StartCoroutine(TypeTextSeq(text, message, startDelay, letterPause));
        }

        /// <summary>
        /// Appends to whatever text is already there rather than clearing it first. The wait comes
        /// after every character, including the last.
        /// </summary>
        IEnumerator TypeTextSeq(Text text, string message, float startDelay, float letterPause)
        {
            yield return new WaitForSeconds(startDelay);
            foreach (var item in message.ToCharArray())
            {
                text.text += item;
                yield return new WaitForSeconds(letterPause);
            }
        }

        public void TypeTextMesh(TextMeshProUGUI textMesh, string message, float startDelay, float letterPause)
        {
            StartCoroutine(TypeTextMeshSeq(textMesh, message, startDelay, letterPause));
        }

        IEnumerator TypeTextMeshSeq(TextMeshProUGUI textMesh, string message, float startDelay, float letterPause)
        {
            yield return new WaitForSeconds(startDelay);
            foreach (var item in message.ToCharArray())
            {
                textMesh.text += item;
                yield return new WaitForSeconds(letterPause);
            }
        }

        public void FadeText(Text text, float startDelay, float speed, bool fadeIn)
        {
            StartCoroutine(FadeTextSeq(text, startDelay, speed, fadeIn));
        }

        /// <summary>
        /// The object is reactivated if it was inactive, so a faded-out text can be faded back in.
        /// </summary>
        private IEnumerator FadeTextSeq(Text text, float startDelay, float speed, bool fadeIn)
        {
            if (text == null)
                yield break;

            yield return new WaitForSeconds(startDelay);

            if (!text.gameObject.activeSelf) text.gameObject.SetActive(true);

            var startTime = Time.time;
            if (fadeIn)
            {// Fade in 
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
                while (text.color.a < 1.0f)
                {
                    // i is elapsed time times speed. SmoothStep clamps it to 0..1, so when i
                    // reaches 1 alpha lands exactly on the target and the loop exits. With speed 2
                    // that takes 0.5 s at most. A speed of 0 keeps i at 0, so alpha stays where it
                    // is and the loop keeps running.
                    var i = (Time.time - startTime) * speed;
                    // The from value is the current alpha rather than the starting alpha, so each
                    // frame eases further toward the target instead of following one fixed curve.
                    text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.SmoothStep(text.color.a, 1.0f, i));
                    yield return null;
                }
            }
            else
            {// Fade out
                text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
                while (text.color.a > 0.0f)
                {
                    var i = (Time.time - startTime) * speed;
                    text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.SmoothStep(text.color.a, 0.0f, i));
                    yield return null;
                }
            }
        }
        #endregion
        #region Sprite

        /// <summary>
        /// fadeInFromZeroAlpha chooses whether a fade in first resets alpha to 0 or continues from
        /// the current alpha.
        /// </summary>
        public void FadeImage(Image img, float startDelay, float speed, bool fadeIn, float targetValue, bool fadeInFromZeroAlpha = true)
        {
            StartCoroutine(FadeSpriteSeq(img, startDelay, speed, fadeIn, targetValue, fadeInFromZeroAlpha));
        }

        private IEnumerator FadeSpriteSeq(Image img, float startDelay, float speed, bool fadeIn, float targetValue, bool fadeInFromZeroAlpha = true)
        {
            yield return new WaitForSeconds(startDelay);

            // The null check comes after the start delay, so an image destroyed during that delay
            // is skipped.
            if (img == null) yield break;

            if (!img.gameObject.activeSelf) img.gameObject.SetActive(true);

            var startTime = Time.time;
            if (fadeIn)
            {// Fade in 
                img.color = new Color(img.color.r, img.color.g, img.color.b, fadeInFromZeroAlpha? 0 : img.color.a);
                // If alpha already meets targetValue the loop does not run and nothing changes. A
                // fade out never resets alpha first, so it always starts from the current value.
                while (img != null && img.color.a < targetValue)
                {
                    var i = (Time.time - startTime) * speed;
                    img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothStep(img.color.a, targetValue, i));
                    yield return null;
                }
            }
            else
            {// Fade out
                while (img != null && img.color.a > targetValue)
                {
                    var i = (Time.time - startTime) * speed;
                    img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.SmoothStep(img.color.a, targetValue, i));
                    yield return null;
                }
            }
        }

        public void FadeSprite(SpriteRenderer sprRnd, float startDelay, float speed, bool fadeIn, float targetValue, bool destroyParent = false)
        {
            StartCoroutine(FadeSpriteSeq(sprRnd, startDelay, speed, fadeIn, targetValue, destroyParent));
        }

        public void FadeSprites(List<SpriteRenderer> spriteRenderers, float startDelay, float speed, bool fadeIn, float targetValue, bool destroyParent = false)
        {
            if (spriteRenderers != null)
            {
                foreach (var item in spriteRenderers)
                {
                    if (item != null)
                        StartCoroutine(FadeSpriteSeq(item, startDelay, speed, fadeIn, targetValue, destroyParent));
                }
            }
        }

        /// <summary>
        /// Fade in always resets alpha to 0 first. Fade out starts from the current alpha, as in
        /// the Image version.
        /// </summary>
        private IEnumerator FadeSpriteSeq(SpriteRenderer sprRnd, float startDelay, float speed, bool fadeIn, float targetValue, bool destroyParent = false)
        {
            yield return new WaitForSeconds(startDelay);

            if (sprRnd == null) yield break;

            if (!sprRnd.gameObject.activeSelf) sprRnd.gameObject.SetActive(true);

            var startTime = Time.time;

            if (fadeIn)
            {// Fade in 
                sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, 0);
                while (sprRnd != null && sprRnd.color.a < targetValue)
                {
                    var i = (Time.time - startTime) * speed;
                    sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, Mathf.SmoothStep(sprRnd.color.a, targetValue, i));
                    yield return null;
                }
            }
            else
            {// Fade out
                while (sprRnd != null && sprRnd.color.a > targetValue)
                {
                    var i = (Time.time - startTime) * speed;
                    sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, Mathf.SmoothStep(sprRnd.color.a, targetValue, i));
                    yield return null;
                }
            }

            // The parent is destroyed only after the fade loop ends, and with it the sprite's own
            // object; a sprite without a parent is left in place.
            if (destroyParent && sprRnd != null && sprRnd.transform.parent != null)
                Destroy(sprRnd.gameObject.transform.parent.gameObject);
        }

        /// <summary>
        /// Each renderer gets its own coroutine through FadeSpriteDuration, so all of them share
        /// the delay and duration but run independently.
        /// </summary>
        public void FadeSpritesDuration(List<SpriteRenderer> spriteRenderers, float startDelay, float duration, bool fadeIn, float targetValue)
        {
                if (spriteRenderers != null)
                {
                    foreach (var item in spriteRenderers)
                    {
                        if (item != null)
                            FadeSpriteDuration(item, startDelay, duration, fadeIn, targetValue);
                    }
                }
        }

        public void FadeSpriteDuration(SpriteRenderer sprRnd, float startDelay, float duration, bool fadeIn, float targetValue)
        {
            StartCoroutine(FadeSpriteDurationSeq(sprRnd, startDelay, duration, fadeIn, targetValue));
        }

        private IEnumerator FadeSpriteDurationSeq(SpriteRenderer sprRnd, float startDelay, float duration, bool fadeIn, float targetValue)
        {
            yield return new WaitForSeconds(startDelay);

            if (sprRnd == null) yield break;

            if (!sprRnd.gameObject.activeSelf) sprRnd.gameObject.SetActive(true);

            var startTime = Time.time;

            if (fadeIn)
            {// Fade in 
                sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, 0);
                while (sprRnd != null && sprRnd.color.a < targetValue)
                {
                    // i is the elapsed fraction of duration, so the target is reached exactly at
                    // duration seconds; with duration 2, i is 0.5 after 1 s. A zero duration is
                    // swapped for a tiny divisor to avoid dividing by zero. On the first frame
                    // elapsed time is 0, so nothing changes, and on the next frame i passes 1 and
                    // alpha snaps to the target.
                    var i = (Time.time - startTime) / (duration == 0f ? 1e-05f : duration);
                    sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, Mathf.SmoothStep(sprRnd.color.a, targetValue, i));
                    yield return null;
                }
            }
            else
            {// Fade out
                while (sprRnd != null && sprRnd.color.a > targetValue)
                {
                    var i = (Time.time - startTime) / (duration == 0f ? 1e-05f : duration);
                    sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, Mathf.SmoothStep(sprRnd.color.a, targetValue, i));
                    yield return null;
                }
            }
        }
        #endregion
        #region Rotate
        #endregion
        #region Shake

        public void ShakeCamera(float delay, Camera camera, float duration, float decreaseFactor, float radius)
        {
            if (camera != null)
                StartCoroutine(ShakeScreenSeq(delay, camera, duration, decreaseFactor, radius));
        }

        IEnumerator ShakeScreenSeq(float delay, Camera camera, float duration, float decreaseFactor, float radius)
        {
            // The world position is saved here and written back after the loop, while the loop
            // itself moves the local position.
            var startPos = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z);
            var startLocalPos = camera.transform.localPosition;
            var pos = new Vector3();

            // Each frame uses fresh random offsets around the saved local position. A paused state
            // ends the shake early and still restores the position.
            while (duration > 0 && stateManager.gameState != GameState.paused)
            {
                // Offsets within radius around the start are written to local x and y, and local z
                // is kept so depth never changes.
                pos = new Vector3(startLocalPos.x + Random.insideUnitCircle.x * radius, startLocalPos.y + Random.insideUnitCircle.y * radius, camera.transform.localPosition.z);

                camera.transform.localPosition = pos;
                // Duration is spent at decreaseFactor times real frame time; duration 0.5 with
                // factor 2 ends after about 0.25 s.
                duration -= Time.deltaTime * decreaseFactor;

                yield return null;
            }

            camera.transform.position = startPos;
        }

        public void ShakeTransform(Transform targetTransform, float duration, float decreaseFactor, float radius, Action callback = null)
        {
            if (targetTransform != null)
                StartCoroutine(ShakeTransformSeq(targetTransform, duration, decreaseFactor, radius, callback));

        }

        /// <summary>
        /// Works like the camera shake but on any Transform. callback runs only after the position
        /// is restored, whether the shake ran out or was cut short by pause.
        /// </summary>
        IEnumerator ShakeTransformSeq(Transform targetTransform, float duration, float decreaseFactor, float radius, Action callback = null)
        {
            var startPos = new Vector3(targetTransform.position.x, targetTransform.position.y, targetTransform.position.z);
            var startLocalPos = targetTransform.localPosition;
            var pos = new Vector3();

            while (duration > 0 && stateManager.gameState != GameState.paused)
            {
                pos = new Vector3(startLocalPos.x + Random.insideUnitCircle.x * radius, startLocalPos.y + Random.insideUnitCircle.y * radius, targetTransform.localPosition.z);

                targetTransform.localPosition = pos;
                duration -= Time.deltaTime * decreaseFactor;

                yield return null;
            }

            targetTransform.position = startPos;

            callback?.Invoke();
        }
        #endregion
        #region Move

        public void LerpMove(float delay, Transform _transform, Vector2 endPos, float speed, float stopDistance)
        {
            StartCoroutine(LerpMoveSeq(delay, _transform, endPos, speed, stopDistance));
        }

        /// <summary>
        /// Lerp t is elapsed seconds times speed and Vector2.Lerp clamps it to 1; with speed 0.5
        /// the object reaches endPos after 2 s. Only x and y move, and z is kept.
        /// </summary>
        IEnumerator LerpMoveSeq(float delay, Transform _transform, Vector2 endPos, float speed, float stopDistance)
        {
            var startPos = (Vector2)_transform.position;
            var startTimestamp = Time.time;

            // The distance uses only x and y because position is converted to Vector2. The loop
            // ends once within stopDistance, and the final line snaps exactly onto endPos.
            while (Vector2.Distance(_transform.position, endPos) > stopDistance)
            {
                var timeInterval = Time.time - startTimestamp;
                _transform.position = (Vector3)Vector2.Lerp(startPos, endPos, timeInterval * speed) + new Vector3(0, 0, _transform.position.z);
                yield return null;
            }

            _transform.position = (Vector3)endPos + new Vector3(0, 0, _transform.position.z);
        }
        #endregion
        #region Scale
        #endregion
        #region Scroll

        public void AutoScrollRect(float delay, float speed, ScrollRect scrollRect, bool vertical, bool pause, bool debugOn)
        {
            StartCoroutine(AutoScrollRectSeq(delay, speed, scrollRect, vertical, pause, debugOn));
        }

        /// <summary>
        /// Moves the normalized position back and forth between about 0.01 and 0.99 by speed per
        /// frame, not per second, so frame rate changes the scroll rate. The first leg moves toward
        /// 0. With speed 0.01 a leg from 1 down takes about 99 frames. The loop runs until the
        /// ScrollRect is destroyed.
        /// </summary>
        IEnumerator AutoScrollRectSeq(float delay, float speed, ScrollRect scrollRect, bool vertical, bool pause, bool debugOn)
        {
            yield return new WaitForSeconds(delay);

            bool goingUp = false;
            while (scrollRect != null)
            {
                var value = 0f;

                if (goingUp)
                {
                    if (vertical)
                    {
                        value = scrollRect.verticalNormalizedPosition += speed;
                        if (value >= 0.99f)
                        {
                            goingUp = false;
                            // When pause is set, the start delay is reused as the rest at each end
                            // before the direction changes.
                            if (pause)
                                yield return new WaitForSeconds(delay);
                        }
                    }
                    else
                    {
                        value = scrollRect.horizontalNormalizedPosition += speed;
                        if (value >= 0.99f)
                        {
                            goingUp = false;
                            if (pause)
                                yield return new WaitForSeconds(delay);
                        }
                    }
                }
                else
                {
                    if (vertical)
                    {
                        value = scrollRect.verticalNormalizedPosition -= speed;
                        if (value <= 0.01f)
                        {
                            if (pause)
                                yield return new WaitForSeconds(delay);
                            goingUp = true;
                        }
                    }
                    else
                    {
                        value = scrollRect.horizontalNormalizedPosition -= speed;
                        if (value <= 0.01f)
                        {
                            if (pause)
                                yield return new WaitForSeconds(delay);
                            goingUp = true;
                        }
                    }
                }

                if (debugOn)
                    Debug.Log($"{scrollRect.name}: {(vertical ? scrollRect.verticalNormalizedPosition : scrollRect.horizontalNormalizedPosition)}");

                yield return null;
            }
        }

        #endregion
        #region Glow

        public void SpritePongAlpha(float delay, SpriteRenderer sprRnd, float glowSpeed)
        {
            StartCoroutine(SpritePongAlphaSeq(delay, sprRnd, glowSpeed));
        }

        /// <summary>
        /// Alpha follows PingPong of global time, so it moves between 0 and 0.7 and its phase
        /// depends on Time.time, not on when the effect started. The loop only ends when the
        /// sprite's own object is deactivated, and alpha is frozen outside inGame.
        /// </summary>
        IEnumerator SpritePongAlphaSeq(float delay, SpriteRenderer sprRnd, float glowSpeed)
        {
            yield return new WaitForSeconds(delay);

            while (sprRnd.gameObject.activeSelf)
            {
                if (stateManager != null && stateManager.gameState == GameState.inGame)
                    sprRnd.color = new Color(sprRnd.color.r, sprRnd.color.g, sprRnd.color.b, Mathf.PingPong(Time.time * glowSpeed, 0.7f));
                yield return null;
            }
        }
        #endregion
        #region Misc

        public void ActivateGameObjectsDelayed(float startDelay, float interDelay, bool enable, GameObject reporter = null, 
            string reporterMethod = null, params GameObject[] gameObjects)
        {
            StartCoroutine(ActivateGameObjectsDelayedSeq(startDelay, interDelay, enable, reporter, reporterMethod, gameObjects));
        }

        /// <summary>
        /// Objects change in array order with interDelay after each one, including the last. Null
        /// entries are skipped and add no wait.
        /// </summary>
        IEnumerator ActivateGameObjectsDelayedSeq(float startDelay, float interDelay, bool enable, GameObject reporter = null, 
            string reporterMethod = null, params GameObject[] gameObjects)
        {
            yield return new WaitForSeconds(startDelay);

            foreach (var item in gameObjects)
            {
                if (item != null)
                {
                    item.SetActive(enable);
                    yield return new WaitForSeconds(interDelay);
                }
            }

            // Unlike FlashSecondSprite, the message is sent with no argument, and only to a
            // reporter that is active in the hierarchy.
            if (reporter != null && !Tools.IsNullOrEmpty(reporterMethod) && reporter.activeInHierarchy)
                reporter.SendMessage(reporterMethod);
        }
        #endregion
        #endregion
    }
}
