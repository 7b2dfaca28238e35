/*
 * Lazily created global access point that builds the resource, popup and application services once
 * and then initializes them in list order.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Facade
{
    private static Facade instance;

    private bool initialized;

    public static Facade I
    {
        get
        {
            return instance ?? (instance = new Facade());
        }
    }

    public ResourceService Resources { get; private set; }

    public PopupService Popups { get; private set; }

    public ApplicationService Application { get; private set; }

    List<IService> services;

    public void Initialize()
    {
        // Repeat calls return here, so the services are created and initialized only once.
        if (initialized)
        {
            return;
        }

        Application = ApplicationService.Create();
        Resources = new ResourceService();
        Popups = new PopupService();
        // Services are initialized in this order: Resources, then Popups, then Application, even
        // though Application is constructed first.
        services = new List<IService>() { Resources, Popups, Application };

        InitServices();

        initialized = true;
    }

    private void InitServices()
    {
        services.ForEach((service) =>
        {
            service.Initialize();
        });
    }

    private void OnServiceInitialized()
    {

    }
}
