public class GameplayControllerHandlerTutorial1 : GameplayControllerHandlerGeneric { }
