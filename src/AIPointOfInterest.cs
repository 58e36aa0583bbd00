public interface AIPointOfInterest {}
