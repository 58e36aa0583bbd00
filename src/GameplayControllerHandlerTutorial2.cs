public class GameplayControllerHandlerTutorial2 : GameplayControllerHandlerGeneric { }
