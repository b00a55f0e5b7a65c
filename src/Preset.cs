/*
 * Who makes a pick for a stage: the player (Default), the stage itself (Config), or chance
 * (RandomSelect).
 */
public enum Preset {
    Default,
    Config,
    RandomSelect
}
