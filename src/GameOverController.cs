/*
 * Runs the game-over screen: Escape returns to the start scene, Retry and Quit are button
 * handlers, and Update spawns short-lived particles around the screen centre at random intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{
    private float randTime;
    private float timePassed;

    private Transform canvasTransform;
    private Canvas canvas;

    private void Start()
    {
        canvasTransform = GameObject.Find("Canvas").transform;
        canvas = canvasTransform.GetComponent<Canvas>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadSceneAsync("start");
        }
        // randTime starts at 0, so the first frame spawns particles; after that the wait is a
        // whole number of seconds from 0 to 2, and each burst holds 1 to 5 particles.
        if (timePassed >= randTime)
        {
            randTime = UnityEngine.Random.Range(0, 1000) % 3;
            timePassed = 0;
            int times = UnityEngine.Random.Range(0, 1000) % 5 + 1;
            for (int i = 0; i < times; i++)
            {
                SpawnRandomParticle();
            }
        }
        timePassed += Time.deltaTime;
    }

    public void Retry()
    {
        SceneManager.LoadSceneAsync("main");
    }
    public void Quit()
    {
        Application.Quit();
    }

    private void SpawnRandomParticle()
    {
        int nr = UnityEngine.Random.Range(0, 1000) % 6;
        int rand = UnityEngine.Random.Range(0, 1000) % 4;

        float xpos = UnityEngine.Random.Range(0, 1000) % 100;
        float ypos = UnityEngine.Random.Range(0, 1000) % 100;
        // Pushes the particle out of a box around the centre: case 0 puts x at -179..-80, case 1
        // puts y at 80..179, case 2 puts x at 80..179, and case 3 puts y at -179..-80; the other
        // axis stays at 0..99.
        switch (rand)
        {
            case 0:
                xpos *= -1;
                xpos -= 80;
                break;
            case 1:
                ypos += 80;
                break;
            case 2:
                xpos += 80;
                break;
            case 3:
                ypos *= -1;
                ypos -= 80;
                break;
        }

        int angle = UnityEngine.Random.Range(0, 1000) % 360;

        Vector2 pos = new Vector2(Screen.width / 2, Screen.height / 2);

        // The prefab and its animation state share the index, Particle0 to Particle5.
        GameObject particle = Instantiate(Resources.Load<GameObject>("Prefabs/Particles/Particle" + nr));
        particle.GetComponent<RectTransform>().anchoredPosition = pos + new Vector2(xpos, ypos);
        particle.transform.eulerAngles = new Vector3(0, 0, angle);
        particle.transform.SetParent(canvasTransform);

        particle.GetComponent<Animator>().CrossFade("Particle" + nr, 0);
        StartCoroutine(RemoveParticle(particle));
    }

    private IEnumerator RemoveParticle(GameObject particle)
    {
        // Each particle is destroyed 1.25 seconds after it spawns.
        yield return new WaitForSeconds(1.25f);
        Destroy(particle);
    }
}
