// The movement part that RotableObject and RandomMover call Mover is SceneElementBase.
global using Mover = SceneElementBase;
