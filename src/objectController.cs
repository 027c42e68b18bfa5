using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Attached to every falling shape; its tag decides whether touching a car scores or crashes and
/// whether reaching the Destroyer ends the run.
/// </summary>
public class objectController : MonoBehaviour
{
    public GameManager GameManager_obj;
    private Button pauseBtn;
    public float Speed;
    private bool IsStart;
    public float timer;
    private int countCircleAnimation;
    // Start is called before the first frame update
    void Start()
    {
        pauseBtn = GameObject.Find("PauseBtn").GetComponent<Button>();
        pauseBtn.interactable = true;
        Speed = 6f;
        IsStart = true;
    }

    // Update is called once per frame
    void Update()
    {

        moveDown();
    }

    private void moveDown()
    {
        // IsPlaying reads true while the run is live; once a crash or miss sets it false, shapes
        // stop sliding down and freeze in place.
        if (GameManager.IsPlaying)
        {
            // Falls Speed units per second, whatever the frame rate.
            transform.Translate(new Vector3(0f, -Speed * Time.deltaTime, 0f));
        }

    }


    private void OnCollisionEnter2D(Collision2D col)
    {
        // Once a crash or miss has ended the run, a shape touching in the same frame, or later,
        // neither scores nor ends the run again.
        if (!GameManager.IsPlaying)
        {
            return;
        }

        // A caught circle plays the coin sound, adds score and removes itself, so it can never
        // reach the Destroyer afterwards.
        if (gameObject.tag == "greenCircle" || gameObject.tag == "yellowCircle")
        {
            if (col.gameObject.tag == "LeftCar" || col.gameObject.tag == "RightCar")
            {

                FindObjectOfType<soundManager>().coinCollectmusic();
                FindObjectOfType<GameManager>().ScoreUpdate();
                Destroy(gameObject);

            }
        }

        // A circle reaching the Destroyer was missed, which ends the run; pause is disabled so the
        // run cannot be resumed.
        if (col.gameObject.tag == "Destroyer")
        {
            if (gameObject.tag == "greenCircle" || gameObject.tag == "yellowCircle")
            {
                Debug.Log("GameOver");
                pauseBtn.interactable = false;

                FindObjectOfType<soundManager>().notcoinCollectmusic();

                StartCoroutine(circleAnimation());
            }
        }

        // Squares that pass the cars are simply discarded with no penalty.
        if (col.gameObject.tag == "Destroyer")
        {
            if (gameObject.tag == "greenSquare" || gameObject.tag == "yellowSquare")
            {

                Destroy(gameObject);

            }
        }

        if (gameObject.tag == "greenSquare" || gameObject.tag == "yellowSquare")
        {
            if (col.gameObject.tag == "LeftCar" || col.gameObject.tag == "RightCar")
            {

                // Hitting a square ends the run; IsPlaying goes false here, which stops spawning
                // and falling for every shape.
                FindObjectOfType<GameManager>().Deth();

                pauseBtn.interactable = false;

                FindObjectOfType<soundManager>().CarCressmusic();

                GameManager.IsPlaying = false;

                Destroy(gameObject);

                if (col.gameObject.tag == "LeftCar")
                {
                    // Both branches clone child 1 of the car that was hit and play it at the
                    // square's position, so each car needs a ParticleSystem as its second child.
                    var instance = Instantiate(col.gameObject.transform.GetChild(1).gameObject);

                    instance.transform.position = transform.position;

                    instance.GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    var instance = Instantiate(col.gameObject.transform.GetChild(1).gameObject);

                    instance.transform.position = transform.position;

                    instance.GetComponent<ParticleSystem>().Play();
                }
            }


        }
    }

    /// <summary>
    /// Calls Deth and stops the run first, then blinks the missed circle: hidden, shown, hidden,
    /// shown, 0.2 seconds apart.
    /// </summary>
    IEnumerator circleAnimation()
    {
        FindObjectOfType<GameManager>().Deth();

        GameManager.IsPlaying = false;

        Color color = GetComponent<SpriteRenderer>().color;

        color.a = 0f;

        GetComponent<SpriteRenderer>().color = color;

        yield return new WaitForSeconds(0.2f);
        // Color alpha is clamped to 0..1 when rendered, so 255 shows fully opaque.
        color.a = 255f;

        GetComponent<SpriteRenderer>().color = color;
        yield return new WaitForSeconds(0.2f);
        color.a = 0f;

        GetComponent<SpriteRenderer>().color = color;
        yield return new WaitForSeconds(0.2f);

        color.a = 255f;
        GetComponent<SpriteRenderer>().color = color;
    }
}
