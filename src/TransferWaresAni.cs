/*
 * Plays one shared animation that pops up an amount, flies it from a screen point to the named
 * resource's icon and fades it out. Start stores the instance in a static field and hides it, so
 * the static Animate works only once Start has run. Each call restarts the sequence, and Update
 * drives it from Time.time until the fade ends and the object hides itself.
 */
using System.Collections.Generic;
using drataVio.core;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

public class TransferWaresAni : MonoBehaviour {
    public Text amount;
    public RectTransform moneyTarget;
    public RectTransform uraniumTarget;
    public RectTransform goldTarget;
    public RectTransform oilTarget;
    public RectTransform cobaltTarget;

    private static TransferWaresAni _instance;

    private Dictionary<string, RectTransform> _targets;
    private CanvasGroup _canvasGroup;

    private bool _initialized;

    /// <summary>
    /// Timeline in seconds after Play: scale-up 0 to 0.1, hold, move 0.75 to 1.45, then a fade from
    /// 1.05 to 1.55 that overlaps the move. At t = 1.1 the amount is halfway along, scaled to
    /// 0.625, with alpha 0.9.
    /// </summary>
    private const float POPUP_START = 0.0f;
    private const float POPUP_DURATION = 0.1f;
    private const float POPUP_END = POPUP_START + POPUP_DURATION;

    private const float MOVE_START = 0.75f;
    private const float MOVE_DURATION = 0.7f;
    private const float MOVE_END = MOVE_START + MOVE_DURATION;

    private const float FADE_START = 1.05f;
    private const float FADE_DURATION = 0.5f;
    private const float FADE_END = FADE_START + FADE_DURATION;

    private static readonly Vector2 SCALE_POPUP = new Vector2(0.000f, 0.000f);
    private static readonly Vector2 SCALE_MOVE = new Vector2(1.000f, 1.000f);
    private static readonly Vector2 SCALE_FADE = new Vector2(0.250f, 0.250f);

    private Vector2 _origin;
    private Vector2 _target;

    private float _timeStart;

    private bool _running;

    private void Start() {
        Init();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Guarded so the setup runs once. These five keys are the only resource names Play accepts,
    /// and any other name throws at the dictionary lookup.
    /// </summary>
    private void Init() {
        if (_initialized) {
            return;
        }
        _instance = this;
        _targets = new Dictionary<string, RectTransform> {
            { "money", moneyTarget },
            { "uranium", uraniumTarget },
            { "gold", goldTarget },
            { "oil", oilTarget },
            { "cobalt", cobaltTarget }
        };
        _canvasGroup = GetComponent<CanvasGroup>();
        _initialized = true;
    }

    private void Update() {
        if (!_running) {
            return;
        }

        float t = Time.time - _timeStart;

        // Strict bounds leave gaps, such as 0.1 to 0.75, that keep the last value set; Play
        // already set the starting scale and position for the first frame.
        if (t > POPUP_START && t < POPUP_END) {
            // scale up
            amount.transform.localScale = Vector2.Lerp(SCALE_POPUP, SCALE_MOVE, (t / POPUP_DURATION));
        }

        if (t > MOVE_START && t < MOVE_END) {
            // scale down, move to destination
            amount.transform.localScale = Vector2.Lerp(SCALE_MOVE, SCALE_FADE, ((t - MOVE_START) / MOVE_DURATION));
            transform.position = Vector2.Lerp(_origin, _target, ((t - MOVE_START) / MOVE_DURATION));
        }

        if (t > FADE_START && t < FADE_END) {
            // fade out
            _canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, ((t - FADE_START) / FADE_DURATION));
        }

        if (t >= FADE_END) {
            Stop();
        }
    }

    public static void Animate(string resource, int num, Vector2 origin) {
        _instance.Play(resource, num, origin);
    }

    private void Play(string resource, int num, Vector2 origin) {
        if (_running) {
            Stop();
        }
        _origin = origin;
        // The target position is read now, so moving the resource icon later doesn't change a
        // running flight.
        _target = _targets[resource].position;
        amount.text = Utilities.ShortNum(num, true);
        _timeStart = Time.time;
        transform.position = _origin;
        amount.transform.localScale = SCALE_POPUP;
        _canvasGroup.alpha = 1.0f;
        gameObject.SetActive(true);
        _running = true;
    }

    private void Stop() {
        gameObject.SetActive(false);
        _running = false;
    }
}
