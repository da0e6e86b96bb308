/*
 * Registers scene objects and services with the Zenject container so other components can receive
 * them by injection.
 */
using lornelin.inventory.core;
using UnityEngine;
using Zenject;

public class DepsInstaller: MonoInstaller<DepsInstaller> {
   [SerializeField] private PlayerCharacter player;
   [SerializeField] private CompetitorCharacter competitor;
   [SerializeField] private GamePlayManager gamePlayManager;
   [SerializeField] private GameUIManager gameUIManager;
   [SerializeField] private CameraFollow cameraFollower;
   [SerializeField] private GameSettings gameSettings;
   [SerializeField] private WorldBuilder worldBuilder;
   [SerializeField] private MapScreenUI1 map;
   
   public override void InstallBindings() {
      // Each serialized reference is bound as its single instance, so the fields need to be
      // assigned in the scene before InstallBindings runs.
      Container.BindInstance(player).AsSingle();
      Container.BindInstance(gamePlayManager).AsSingle();
      Container.BindInstance(gameUIManager).AsSingle();
      Container.BindInstance(competitor).AsSingle();
      Container.BindInstance(gameSettings).AsSingle();
      Container.BindInstance(cameraFollower).AsSingle();
      Container.BindInstance(worldBuilder).AsSingle();
      Container.BindInstance(map).AsSingle();
      Container.BindInstance(GameData.Instance).AsSingle();
      
      // Transient gives every injection its own DistanceTapModel; NonLazy also builds one when the
      // container starts.
      Container.Bind<IModelInput>().To<DistanceTapModel>().AsTransient().NonLazy();
      
      // inventory
      Container.Bind<IServicesProvider>().To<InventorySetupConfig>().AsSingle().NonLazy();
      Container.Bind<InventoryManager>().AsSingle().NonLazy();
      
      // Fills the [Inject] fields of the static SROptions object, which the container does not
      // create itself.
      Container.QueueForInject(SROptions.Current);
   }
}
