public static class Globals { }
